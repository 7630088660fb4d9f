/*
 * Carries one order code string, with the property name kept lowercase.
 */
namespace Nop.Plugin.Payments.VivaWallet
{
    public class TransactionOptions
    {
        public string ordercode { get; set; }
    }
}
