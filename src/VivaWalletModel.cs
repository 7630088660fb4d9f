/*
 * Holds a long, a Guid and two strings, with no logic.
 */
using System;

namespace Nop.Plugin.Payments.VivaWallet
{
    public class VivaWalletModel
    {
        public long s { get; set; }
        public Guid t { get; set; }
        public string lang { get; set; }
        public string message { get; set; }
    }
}
