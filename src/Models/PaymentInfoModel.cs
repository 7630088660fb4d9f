/*
 * Flags the payment-info view reads to show installment and recurring-payment options.
 */
using Nop.Web.Framework.Models;

namespace Nop.Plugin.Payments.VivaWallet.Models
{
    public class PaymentInfoModel : BaseNopModel
    {
        public bool Installments { get; set; }

        public bool Recurrings { get; set; }
    }
}
