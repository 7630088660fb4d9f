/*
 * Data for the NComplete view: a local order id from the failure lookup, or an error message.
 */
using Nop.Web.Framework.Models;

namespace Nop.Plugin.Payments.VivaWallet.Models
{
    public class ConfirmModel : BaseNopModel
    {
        public int OrderId { get; set; }

        public string AuthCode { get; set; }

        public string ErrorMsg { get; set; }

    }
}
