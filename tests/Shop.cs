/*
 * A test fixture that starts the gateway from Gateway.Create on a free loopback port, hosts the
 * shop through WebApplicationFactory and configures the plug-in to use that gateway. Tests drive
 * the buyer through Client, read the gateway's API through Gateway and check orders in
 * OrderService. PlaceOrder gives the gateway page, and PayAndReturn pays there and carries the
 * redirect back to the shop. Code pulls the gateway order code from that page's URL, and Dispose
 * stops both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Orders;
using Nop.Services.Orders;

namespace Nop.Plugin.Payments.VivaWallet.Tests
{
    /// <summary>
    /// The stand-in host with the plug-in configured against the gateway stand-in, started on a loopback port.
    /// </summary>
    public sealed class Shop : IDisposable
    {
        public const string MerchantId = "7c1ad0f4-52c3-4e1b-9a3e-2f6b8d9e0a11";
        public const string ApiKey = "test-api-key";

        private readonly WebApplication _gateway;
        private readonly WebApplicationFactory<Program> _host = new WebApplicationFactory<Program>();

        public Shop(string shopCode = "4321", string apiKey = ApiKey, int maxInstallments = 0, decimal freeInstallmentsAfter = 0)
        {
            // Port 0 lets the system pick a free port, which is read back from Urls after
            // StartAsync. The gateway always gets these MerchantId, ApiKey and SourceCode 4321
            // values, so a different shop code or API key on the shop side is what makes it
            // refuse.
            _gateway = global::VivaWallet.Gateway.Create(new[] { "--urls=http://127.0.0.1:0", $"--MerchantId={MerchantId}", $"--ApiKey={ApiKey}", "--SourceCode=4321", "--StoreUrl=http://localhost/" });
            _gateway.StartAsync().Wait();
            GatewayUrl = _gateway.Urls.First();
            // Redirects are not followed so that tests can read Location headers. The Basic header
            // matches the one the gateway checks on every /api path.
            Gateway = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(GatewayUrl) };
            Gateway.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{MerchantId}:{ApiKey}")));
            Client = _host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            Configure(shopCode, apiKey, maxInstallments, freeInstallmentsAfter);
        }

        public string GatewayUrl { get; }

        public HttpClient Gateway { get; }

        public HttpClient Client { get; }

        public OrderService Orders => _host.Services.GetRequiredService<OrderService>();

        public void Configure(string shopCode = "4321", string apiKey = ApiKey, int maxInstallments = 0, decimal freeInstallmentsAfter = 0)
        {
            // Saving the admin form points BankURL at the started gateway, and ConfirmationPwd
            // carries the API key the plug-in presents to it.
            Post("/Admin/PaymentVivaWallet/Configure", ("BankURL", GatewayUrl), ("MerchantID", MerchantId), ("ConfirmationPwd", apiKey),
                ("ShopName", shopCode), ("AdditionalFee", "1.5"), ("MaxInstallments", maxInstallments.ToString()),
                ("FreeInstallmentsAfter", freeInstallmentsAfter.ToString()), ("ActivationCode", "0000-0000-0000")).Wait();
        }

        public async Task<HttpResponseMessage> Post(string url, params (string Name, string Value)[] form)
        {
            return await Client.PostAsync(url, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));
        }

        /// <summary>
        /// Puts the products in the cart and confirms the order; answers where the buyer is sent.
        /// </summary>
        public async Task<string> PlaceOrder(int[] productIds, params (string Name, string Value)[] form)
        {
            foreach (var productId in productIds)
                await Post("/Home/AddToCart", ("productId", productId.ToString()));
            return (await Post("/Home/Confirm", form)).Headers.Location?.ToString();
        }

        /// <summary>
        /// Pays on the gateway's page and follows the gateway back to the shop; answers the shop's response.
        /// </summary>
        public async Task<HttpResponseMessage> PayAndReturn(string paymentPage, string installments = null)
        {
            var form = installments == null ? new Dictionary<string, string>() : new Dictionary<string, string> { ["installments"] = installments };
            var paid = await Gateway.PostAsync(paymentPage, new FormUrlEncodedContent(form));
            return await Client.GetAsync(paid.Headers.Location.PathAndQuery);
        }

        public async Task<Order> PlacePaidOrder(params int[] productIds)
        {
            await PayAndReturn(await PlaceOrder(productIds));
            return Orders.Orders.Last();
        }

        public async Task<JsonElement> GatewayJson(string url)
        {
            return JsonDocument.Parse(await Gateway.GetStringAsync(url)).RootElement;
        }

        public static string Code(string paymentPage)
        {
            // For a page URL ending ?ref=7100000000000001&lang=en-US this answers
            // 7100000000000001, the first code the gateway issues.
            return paymentPage.Split("ref=")[1].Split('&')[0];
        }

        public void Dispose()
        {
            _host.Dispose();
            _gateway.StopAsync().Wait();
        }
    }
}
