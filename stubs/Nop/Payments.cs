// Stand-in for the shop platform's payment and plug-in API (Nop.Services.Payments, Nop.Services.Plugins):
// the members the plug-in implements and the stand-in host calls.
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Payments;
using Nop.Services.Plugins;

namespace Nop.Services.Plugins
{
    public interface IPlugin
    {
        string GetConfigurationPageUrl();

        void Install();

        void Uninstall();
    }

    public abstract class BasePlugin : IPlugin
    {
        public virtual string GetConfigurationPageUrl()
        {
            return null;
        }

        public virtual void Install()
        {
        }

        public virtual void Uninstall()
        {
        }
    }
}

namespace Nop.Services.Payments
{
    public interface IPaymentService
    {
    }

    public class PaymentService : IPaymentService
    {
    }

    public interface IPaymentMethod : IPlugin
    {
        ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest);

        void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest);

        bool HidePaymentMethod(IList<ShoppingCartItem> cart);

        decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart);

        RefundPaymentResult Refund(RefundPaymentRequest refundPaymentRequest);

        ProcessPaymentResult ProcessRecurringPayment(ProcessPaymentRequest processPaymentRequest);

        CancelRecurringPaymentResult CancelRecurringPayment(CancelRecurringPaymentRequest cancelPaymentRequest);

        bool CanRePostProcessPayment(Order order);

        IList<string> ValidatePaymentForm(IFormCollection form);

        ProcessPaymentRequest GetPaymentInfo(IFormCollection form);

        string GetPublicViewComponentName();

        bool SupportRefund { get; }

        string PaymentMethodDescription { get; }
    }

    /// <summary>
    /// Only Manual here. nopCommerce also has NotSupported and Automatic.
    /// </summary>
    public enum RecurringPaymentType
    {
        Manual = 10
    }

    /// <summary>
    /// Only Redirection here. nopCommerce also has Unknown, Standard and Button.
    /// </summary>
    public enum PaymentMethodType
    {
        Redirection = 15
    }

    public class ProcessPaymentRequest
    {
        public Order InitialOrder { get; set; }

        public int CustomerId { get; set; }

        public decimal OrderTotal { get; set; }

        public Dictionary<string, object> CustomValues { get; set; } = new Dictionary<string, object>();
    }

    public class PostProcessPaymentRequest
    {
        public Order Order { get; set; }
    }

    public class RefundPaymentRequest
    {
        public Order Order { get; set; }

        public decimal AmountToRefund { get; set; }
    }

    public class CapturePaymentRequest
    {
    }

    public class VoidPaymentRequest
    {
    }

    /// <summary>
    /// Empty here. nopCommerce's request carries the order whose recurring payment is cancelled.
    /// </summary>
    public class CancelRecurringPaymentRequest
    {
    }

    /// <summary>
    /// The errors that every payment result carries.
    /// </summary>
    public abstract class PaymentResult
    {
        /// <summary>
        /// There is no Success property here, so callers test Errors.Count. nopCommerce's results
        /// report success when Errors is empty.
        /// </summary>
        public IList<string> Errors { get; } = new List<string>();

        public void AddError(string error)
        {
            Errors.Add(error);
        }
    }

    public class ProcessPaymentResult : PaymentResult
    {
        public PaymentStatus NewPaymentStatus { get; set; } = PaymentStatus.Pending;
    }

    public class CapturePaymentResult : PaymentResult
    {
    }

    public class RefundPaymentResult : PaymentResult
    {
    }

    public class VoidPaymentResult : PaymentResult
    {
    }

    public class CancelRecurringPaymentResult : PaymentResult
    {
    }
}
