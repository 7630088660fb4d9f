// The stand-in host: plays the shop platform's part for the plug-in and no more. It joins the plug-in
// as the platform does, keeps everything in memory and seeds one customer, two languages and two products.
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Payments;
using Nop.Plugin.Payments.VivaWallet;
using Nop.Services.Catalog;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Messages;
using Nop.Services.Orders;
using Nop.Services.Payments;
using Nop.Web;
using Nop.Web.Framework.Mvc.ModelBinding;

var builder = WebApplication.CreateBuilder(args);
var languages = new[] { new Language { LanguageCulture = "en-US" }, new Language { LanguageCulture = "el-GR" } };
// One fixed customer serves every request. nopCommerce works out the current customer per request.
var workContext = new WorkContext
{
    CurrentCustomer = new Customer { Id = 1, Email = "buyer@example.com" },
    WorkingLanguage = languages.First(l => l.LanguageCulture == (builder.Configuration["WorkingLanguage"] ?? "en-US"))
};
var customerService = new CustomerService();
customerService.Customers.Add(workContext.CurrentCustomer);
customerService.BillingAddresses[1] = new Address { FirstName = "Maria", LastName = "Papadopoulos", PhoneNumber = "2100000000" };
var productService = new ProductService();
productService.Products.Add(new Product { Id = 1, Name = "Book", Price = 20m });
productService.Products.Add(new Product { Id = 2, Name = "Monthly subscription", Price = 10m, IsRecurring = true });
var localizationService = new LocalizationService(workContext, languages);
var orderService = new OrderService();
var shoppingCartService = new ShoppingCartService();
var notificationService = new NotificationService();

builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<IWorkContext>(workContext);
builder.Services.AddSingleton<IWebHelper>(sp => new WebHelper(sp.GetRequiredService<IHttpContextAccessor>(), builder.Configuration["StoreUrl"] ?? "http://127.0.0.1:5000/"));
builder.Services.AddSingleton<ISettingService, SettingService>();
builder.Services.AddSingleton<ILocalizationService>(localizationService);
builder.Services.AddSingleton<ILogger, Logger>();
builder.Services.AddSingleton(notificationService).AddSingleton<INotificationService>(notificationService);
builder.Services.AddSingleton<ICustomerService>(customerService);
builder.Services.AddSingleton(productService).AddSingleton<IProductService>(productService);
builder.Services.AddSingleton(orderService).AddSingleton<IOrderService>(orderService);
builder.Services.AddSingleton(shoppingCartService).AddSingleton<IShoppingCartService>(shoppingCartService);
builder.Services.AddSingleton<IOrderProcessingService, OrderProcessingService>();
builder.Services.AddSingleton<IOrderTotalCalculationService, OrderTotalCalculationService>();
builder.Services.AddSingleton<IPaymentService, PaymentService>();
builder.Services.AddScoped(sp => sp.GetRequiredService<ISettingService>().LoadSetting<VivaWalletPaymentSettings>());
builder.Services.AddScoped(sp => sp.GetRequiredService<ISettingService>().LoadSetting<PaymentSettings>());
// The payment method is resolved directly, whatever the descriptor's Installed flag says.
// nopCommerce offers only installed payment plug-ins.
builder.Services.AddScoped<IPaymentMethod, VivaWalletPaymentProcessor>();
builder.Services.AddControllersWithViews(options => options.ModelMetadataDetailsProviders.Add(new NopResourceDisplayNameProvider(localizationService)))
    .AddApplicationPart(typeof(VivaWalletPaymentProcessor).Assembly)
    .AddRazorRuntimeCompilation();

var descriptor = JsonSerializer.Deserialize<PluginDescriptor>(File.ReadAllText(Path.Combine(builder.Environment.ContentRootPath, "Plugins/Payments.VivaWallet/plugin.json")));
builder.Services.AddSingleton(descriptor);

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // The plug-in is installed at every start, and the flag lives only in memory. nopCommerce
    // installs a plug-in from its admin plugins page and remembers that across restarts.
    scope.ServiceProvider.GetRequiredService<IPaymentMethod>().Install();
    descriptor.Installed = true;
}
app.MapControllerRoute("CheckoutCompleted", "checkout/completed/{orderId}", new { controller = "Home", action = "Completed" });
app.MapControllerRoute("areaRoute", "{area:exists}/{controller}/{action}");
app.MapControllerRoute("default", "{controller=Home}/{action=Index}");
new RouteProvider().RegisterRoutes(app);
app.Run();

public partial class Program
{
}

namespace Nop.Web
{
    /// <summary>
    /// What the host reads of the plug-in's plugin.json, and whether the plug-in is installed.
    /// </summary>
    public class PluginDescriptor
    {
        public string FriendlyName { get; set; }

        public string SystemName { get; set; }

        public bool Installed { get; set; }
    }
}
