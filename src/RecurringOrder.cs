namespace Nop.Plugin.Payments.VivaWallet
{
    /// <summary>
    /// Represents a order
    /// </summary>
    public class RecurringOrder
    {
        /// <summary>
        /// Gets or sets Installments
        /// </summary>
        public int Installments { get; set; }

        /// <summary>
        /// Gets or sets Amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets MerchantTrns
        /// </summary>
        public string MerchantTrns { get; set; }

        /// <summary>
        /// Gets or sets CustomerTrns
        /// </summary>
        public string CustomerTrns { get; set; }

        /// <summary>
        /// Gets or sets ActionUser
        /// </summary>
        public string ActionUser { get; set; }
    }
}
