using System;

namespace Nop.Plugin.Payments.VivaWallet
{
    /// <summary>
    /// Represents a order result
    /// </summary>
    public class OrderResult
    {
        /// <summary>
        /// Gets or sets OrderCode
        /// </summary>
        public long? OrderCode { get; set; }

        /// <summary>
        /// Gets or sets ErrorCode
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets ErrorText
        /// </summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// Gets or sets TimeStamp
        /// </summary>
        public DateTime TimeStamp { get; set; }
    }
}
