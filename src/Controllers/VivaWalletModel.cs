/*
 * Plain model with two settable string properties, null until assigned.
 */
using Nop.Web.Framework.Mvc;

namespace Nop.Plugin.Payments.VivaWallet.Controllers
{
    public class VivaWalletModel
    {
        public string message { get; set; }

        public string s { get; set; }
    }
}
