using System.Text.Json.Serialization;

namespace Nop.Plugin.Payments.VivaWallet
{
    /// <summary>
    /// Result of a recurring charge, read with System.Text.Json. The JsonPropertyName attributes
    /// pin each property to its exact response field name, so renaming a property or changing the
    /// serializer's naming policy leaves the mapping unchanged.
    /// </summary>
    public class RecurringOrderResult
    {
        /// <summary>
        /// Gets or sets TransactionId
        /// </summary>
        [JsonPropertyName("TransactionId")]
        public string TransactionId { get; set; }

        /// <summary>
        /// Gets or sets StatusId
        /// </summary>
        [JsonPropertyName("StatusId")]
        public string StatusId { get; set; }

        /// <summary>
        /// Gets or sets ErrorCode
        /// </summary>
        [JsonPropertyName("ErrorCode")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets ErrorText
        /// </summary>
        [JsonPropertyName("ErrorText")]
        public string ErrorText { get; set; }

        /// <summary>
        /// Gets or sets TimeStamp
        /// </summary>
        [JsonPropertyName("TimeStamp")]
        public System.DateTime TimeStamp { get; set; }
    }
}
