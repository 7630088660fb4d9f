/*
 * Renders the checkout payment-info partial and tells it whether to offer installments and whether
 * the cart holds a recurring product. Invoke reads the current customer's cart and computes its
 * total. It scans the cart's products for IsRecurring and compares the total with the plugin
 * settings. It then returns the PaymentInfo view from its fixed path.
 */
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Core.Domain.Orders;
using Nop.Plugin.Payments.VivaWallet.Models;
using Nop.Services.Catalog;
using Nop.Services.Localization;
using Nop.Services.Orders;
using Nop.Services.Plugins;
using Nop.Web.Framework.Components;
using System.Linq;


namespace Nop.Plugin.Payments.VivaWallet.Components
{

    [ViewComponent(Name = "PaymentVivaWallet")]
    public class PaymentVivaWalletViewComponent : NopViewComponent
    {
        private readonly VivaWalletPaymentSettings _VivaWalletPaymentSettings;
        private readonly IWorkContext _workContext;
        private readonly IOrderTotalCalculationService _orderTotalCalculationService;
        private readonly ILocalizationService _localizationService;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IProductService _productService;

        public PaymentVivaWalletViewComponent(VivaWalletPaymentSettings VivaWalletPaymentSettings,
            ILocalizationService localizationService,
            IOrderTotalCalculationService orderTotalCalculationService,
            IWorkContext workContext,
            IShoppingCartService shoppingCartService,
            IProductService productService)
        {
            this._VivaWalletPaymentSettings = VivaWalletPaymentSettings;
            this._workContext = workContext;
            _orderTotalCalculationService = orderTotalCalculationService;
            this._localizationService = localizationService;
            this._shoppingCartService = shoppingCartService;
            this._productService = productService;
        }
        public IViewComponentResult Invoke()
        {
            var model = new PaymentInfoModel();
            var customer = _workContext.CurrentCustomer;
            var cart = _shoppingCartService.GetShoppingCart(customer).ToList();
            var cartTotal = _orderTotalCalculationService.GetShoppingCartTotal(cart);

            // Stays null for an empty cart, so Recurrings stays false. The loop overwrites it for
            // each item and stops at the first recurring product, so it ends true exactly when any
            // product in the cart is recurring.
            bool? IsRecuring = null;
            foreach(var i in cart)
            {
                IsRecuring = _productService.GetProductById(i.ProductId).IsRecurring;
                if (IsRecuring == true)
                {
                    
                    break;
                }
            }

            // Both conditions must hold. A MaxInstallments of 0 turns installments off, and the
            // total must be strictly above the threshold. Example: with MaxInstallments 12 and
            // FreeInstallmentsAfter 100, a total of 150 gives true and a total of 100 gives false.
            if ( ( _VivaWalletPaymentSettings.MaxInstallments != 0 ) && ( cartTotal > _VivaWalletPaymentSettings.FreeInstallmentsAfter ) ) model.Installments = true;
            if ( IsRecuring!= null && IsRecuring == true ) model.Recurrings = true;


            return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/PaymentInfo.cshtml", model);
        }
    }



}
