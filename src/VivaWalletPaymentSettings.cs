/*
 * Plugin settings persisted through the nopCommerce setting service and read by the controller and
 * the payment-info view component.
 */
using Nop.Core.Configuration;
using Nop.Plugin.Payments.VivaWallet.Controllers;

namespace Nop.Plugin.Payments.VivaWallet
{
    public class VivaWalletPaymentSettings : ISettings
    {
        public TransactMode TransactMode { get; set; }
        

        public decimal AdditionalFee { get; set; }

        public string ShopName { get; set; }

        public string MerchantID { get; set; }

        public string ConfirmationPwd { get; set; }

        public string BankURL { get; set; }

        public string SharedSecret { get; set; }

        public PaymentType PaymentType { get; set; }
        
        public string ActivationCode { get; set; }

        public decimal FreeInstallmentsAfter { get; set; }

        /// <summary>
        /// A value of 0 turns off the installment offer in the view component, whatever the cart
        /// total.
        /// </summary>
        public int MaxInstallments { get; set; }
        public decimal InterestRate { get; set; }

    }
}
