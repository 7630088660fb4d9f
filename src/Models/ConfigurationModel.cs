/*
 * Form model for the admin Configure page, mirroring VivaWalletPaymentSettings field by field,
 * with NopResourceDisplayName giving each field its localized label key.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Web.Framework;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace Nop.Plugin.Payments.VivaWallet.Models
{
    public class ConfigurationModel : BaseNopModel
    {
        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.AdditionalFee")]
        public decimal AdditionalFee { get; set; }

        /// <summary>
        /// Selected TransactMode as its int value; the controller casts it back to the enum on
        /// save.
        /// </summary>
        public int TransactModeId { get; set; }

        public int PaymentTypeId { get; set; }


        /// <summary>
        /// Built from the enum on every render, because the form posts back only the selected id.
        /// </summary>
        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.TransactMode")]
        public SelectList TransactModeValues { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.MerchantID")]
        public string MerchantID { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.ShopName")]
        public string ShopName { get; set; }


        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.BankURL")]
        public string BankURL { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd")]
        public string ConfirmationPwd { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.SharedSecret")]
        public string SharedSecret { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.PaymentType")]
        public SelectList PaymentTypeValues { get; set; }


        /// <summary>
        /// On GET this holds CheckLicence's result, which can differ from the stored code. On POST,
        /// whatever is entered here is saved as the activation code.
        /// </summary>
        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.ActivationCode")]
        public string ActivationCode { get; set; }

        /// <summary>
        /// Installments are offered only when the cart total is strictly above this amount and
        /// MaxInstallments is not 0.
        /// </summary>
        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter")]
        public decimal FreeInstallmentsAfter { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.MaxInstallments")]
        public int MaxInstallments { get; set; }

        [NopResourceDisplayName("Plugins.Payments.VivaWallet.Fields.InterestRate")]
        public decimal InterestRate { get; set; }

        public string GenerateFeedResult { get; set; }

        /// <summary>
        /// Carries the activation code exactly as stored, alongside the checked value in
        /// ActivationCode.
        /// </summary>
        public string AuthedicationOK { get; set; }
    }
}
