/*
 * Maps fixed URL paths to actions of the PaymentVivaWallet controller so the plugin's pages can be
 * reached. The host calls RegisterRoutes with its endpoint builder, and each call adds one
 * conventional route whose name, path template and controller/action defaults are constants. No
 * route holds placeholders, so each path matches only itself. Priority -1 sets where this provider
 * falls in the host's ordering of route providers.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Nop.Web.Framework.Mvc.Routing;

namespace Nop.Plugin.Payments.VivaWallet
{
    /// <summary>
    /// Represents plugin route provider
    /// </summary>
    public class RouteProvider : IRouteProvider
    {
        /// <summary>
        /// Register routes
        /// </summary>
        /// <param name="endpointRouteBuilder">Route builder</param>
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            // ASP.NET Core requires each route name to be unique, and URL generation by route name
            // looks up this name rather than the path.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.PaymentInfo",
                 "Plugins/PaymentVivaWallet/PaymentInfo",
                 new { controller = "PaymentVivaWallet", action = "PaymentInfo" });

            // With no parameters in the template, any query string values reach the action only
            // through model binding.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.Confirmation",
                 "Plugins/PaymentVivaWallet/Confirmation",
                 new { controller = "PaymentVivaWallet", action = "Confirmation" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.Validation",
                 "Plugins/PaymentVivaWallet/Validation",
                 new { controller = "PaymentVivaWallet", action = "Validation" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.Success",
                 "Plugins/PaymentVivaWallet/Success",
                 new { controller = "PaymentVivaWallet", action = "Success" });
            
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.NComplete",
                 "Plugins/PaymentVivaWallet/NComplete",
                 new { controller = "PaymentVivaWallet", action = "NComplete" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.Error",
                 "Plugins/PaymentVivaWallet/Error",
                 new { controller = "PaymentVivaWallet", action = "Error" });
            
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.CancelOrder",
                 "Plugins/PaymentVivaWallet/CancelOrder",
                 new { controller = "PaymentVivaWallet", action = "CancelOrder" });

            // Unlike the others, this path sits under Admin/ rather than Plugins/, yet it maps to
            // the same controller.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.VivaWallet.GetLicence",
                 "Admin/PaymentVivaWallet/GetLicence",
                 new { controller = "PaymentVivaWallet", action = "GetLicence" });
        }

        /// <summary>
        /// Gets a priority of route provider
        /// </summary>
        public int Priority => -1;
    }
}
