// Stand-in for the VivaWallet payment gateway, which can't be had here: orders and transactions kept in
// memory, the buyer's payment page, and the API calls the plug-in makes, answered with the field names
// of the plug-in's classes. It is no check on the plug-in's own licence.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace VivaWallet
{
    public class GatewayOrder
    {
        public long OrderCode { get; set; }

        public long Amount { get; set; }

        public string SourceCode { get; set; }

        public string MerchantTrns { get; set; }

        public int MaxInstallments { get; set; }

        public bool AllowRecurring { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public string Phone { get; set; }

        public string RequestLang { get; set; }
    }

    public class GatewayTransaction
    {
        public string TransactionId { get; set; } = Guid.NewGuid().ToString();

        public string ParentId { get; set; }

        public long OrderCode { get; set; }

        public string StatusId { get; set; } = "F";

        public long Amount { get; set; }

        public long Refunded { get; set; }

        public string MerchantTrns { get; set; }

        public int TotalInstallments { get; set; }

        public DateTime InsDate { get; set; } = DateTime.UtcNow;
    }

    public static class Gateway
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// Builds the gateway with the given arguments (settings and --urls) over its appsettings.json.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
            var config = builder.Configuration;
            var app = builder.Build();
            var orders = new ConcurrentDictionary<long, GatewayOrder>();
            var transactions = new ConcurrentDictionary<string, GatewayTransaction>();
            var lastOrderCode = 7100000000000000L;
            var storeUrl = config["StoreUrl"] ?? "http://127.0.0.1:5000/";
            var authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{Guid.Parse(config["MerchantId"])}:{config["ApiKey"]}"));

            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/api") && context.Request.Headers.Authorization != authorization)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });

            app.MapPost("api/orders", (HttpRequest request) =>
            {
                var form = request.Form;
                if (form["SourceCode"] != config["SourceCode"])
                    return Results.Json(new { OrderCode = (long?)null, ErrorCode = 404, ErrorText = "Invalid SourceCode", TimeStamp = DateTime.UtcNow });
                var order = new GatewayOrder
                {
                    OrderCode = Interlocked.Increment(ref lastOrderCode),
                    Amount = long.Parse(form["Amount"]),
                    SourceCode = form["SourceCode"],
                    MerchantTrns = form["MerchantTrns"],
                    MaxInstallments = int.Parse(form["maxInstallments"]),
                    AllowRecurring = bool.Parse(form["AllowRecurring"]),
                    Email = form["email"],
                    FullName = form["FullName"],
                    Phone = form["Phone"],
                    RequestLang = form["requestLang"]
                };
                orders[order.OrderCode] = order;
                return Results.Json(new { order.OrderCode, ErrorCode = 0, TimeStamp = DateTime.UtcNow });
            });

            app.MapGet("api/orders/{orderCode}", (long orderCode) =>
            {
                if (!orders.TryGetValue(orderCode, out var order))
                    return Results.NotFound();
                return Results.Json(typeof(GatewayOrder).GetProperties().ToDictionary(p => p.Name, p => p.GetValue(order)?.ToString()));
            });

            app.MapGet("api/transactions", (long ordercode) =>
                Results.Json(new { Transactions = transactions.Values.Where(t => t.OrderCode == ordercode).OrderBy(t => t.InsDate), ErrorCode = 0, Success = true }));

            app.MapDelete("api/transactions/{id}", (string id, long amount) =>
            {
                if (!transactions.TryGetValue(id, out var paid) || amount > paid.Amount - paid.Refunded)
                    return Results.Json(new { ErrorCode = 403, ErrorText = "Invalid transaction or amount", TimeStamp = DateTime.UtcNow });
                paid.Refunded += amount;
                var refund = new GatewayTransaction { ParentId = id, OrderCode = paid.OrderCode, MerchantTrns = paid.MerchantTrns, Amount = amount };
                transactions[refund.TransactionId] = refund;
                return Results.Json(new { refund.TransactionId, refund.StatusId, ErrorCode = 0, TimeStamp = DateTime.UtcNow });
            });

            // Here a recurring charge needs only a known transaction whose order allows recurring,
            // and it is recorded at once with StatusId F, whereas the live API charges the stored
            // card and can decline.
            app.MapPost("api/transactions/{id}", (string id, HttpRequest request) =>
            {
                if (!transactions.TryGetValue(id, out var initial) || !orders[initial.OrderCode].AllowRecurring)
                    return Results.Json(new { StatusId = "E", ErrorCode = 403, ErrorText = "Invalid transaction does not allow recurring charge", TimeStamp = DateTime.UtcNow });
                var charge = new GatewayTransaction
                {
                    ParentId = id,
                    OrderCode = initial.OrderCode,
                    MerchantTrns = request.Form["MerchantTrns"],
                    Amount = long.Parse(request.Form["Amount"]),
                    TotalInstallments = int.Parse(request.Form["Installments"])
                };
                transactions[charge.TransactionId] = charge;
                return Results.Json(new { charge.TransactionId, charge.StatusId, ErrorCode = 0, TimeStamp = DateTime.UtcNow });
            });

            app.MapGet("web/newtransaction.aspx", (long @ref, string lang) =>
            {
                if (!orders.TryGetValue(@ref, out var order))
                    return Results.NotFound();
                var installments = order.MaxInstallments > 0
                    ? "<select name=\"installments\">" + string.Concat(Enumerable.Range(1, order.MaxInstallments).Select(i => $"<option>{i}</option>")) + "</select>"
                    : "";
                return Results.Content($"<!DOCTYPE html><html><body><h1>VivaWallet (stand-in)</h1><p>Amount: {order.Amount / 100m:0.00}</p>"
                    + $"<form method=\"post\" action=\"/web/newtransaction.aspx?ref={@ref}&lang={lang}\">{installments}<button type=\"submit\">Pay</button></form>"
                    + $"<a href=\"{storeUrl}Plugins/PaymentVivaWallet/Error?s={@ref}&lang={lang}\">Cancel</a></body></html>", "text/html");
            });

            // Any submit, with or without card details, records a transaction for the whole order
            // amount with the default StatusId F and redirects to the shop's Success URL, whereas
            // VivaWallet's live payment page takes card details and can decline the payment.
            app.MapPost("web/newtransaction.aspx", (long @ref, string lang, HttpRequest request) =>
            {
                if (!orders.TryGetValue(@ref, out var order))
                    return Results.NotFound();
                int.TryParse(request.Form["installments"], out var installments);
                var transaction = new GatewayTransaction { OrderCode = @ref, MerchantTrns = order.MerchantTrns, Amount = order.Amount, TotalInstallments = installments };
                transactions[transaction.TransactionId] = transaction;
                return Results.Redirect($"{storeUrl}Plugins/PaymentVivaWallet/Success?s={@ref}&t={transaction.TransactionId}&lang={lang}");
            });

            return app;
        }
    }
}
