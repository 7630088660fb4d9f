// Stand-in for the shop platform's core API (Nop.Core): the members the plug-in and the stand-in host call.
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Payments;

namespace Nop.Core
{
    public interface IWorkContext
    {
        Customer CurrentCustomer { get; }

        Language WorkingLanguage { get; }
    }

    public class WorkContext : IWorkContext
    {
        public Customer CurrentCustomer { get; set; }

        public Language WorkingLanguage { get; set; }
    }

    public interface IWebHelper
    {
        string GetStoreLocation(bool? useSsl = null);
    }

    /// <summary>
    /// Answers the running request's base URL, or the configured store URL when no request runs.
    /// </summary>
    public class WebHelper : IWebHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly string _storeUrl;

        public WebHelper(IHttpContextAccessor httpContextAccessor, string storeUrl)
        {
            _httpContextAccessor = httpContextAccessor;
            _storeUrl = storeUrl;
        }

        public string GetStoreLocation(bool? useSsl = null)
        {
            var request = _httpContextAccessor.HttpContext?.Request;
            // useSsl is ignored here: the scheme comes from the request or the configured store
            // URL. nopCommerce's helper uses useSsl to choose http or https.
            var location = request == null ? _storeUrl : $"{request.Scheme}://{request.Host}{request.PathBase}";
            return location.TrimEnd('/') + "/";
        }
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings
    {
    }
}

namespace Nop.Core.Domain.Catalog
{
    public class Product
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }

        public bool IsRecurring { get; set; }
    }
}

namespace Nop.Core.Domain.Customers
{
    public class Customer
    {
        public int Id { get; set; }

        public string Email { get; set; }
    }

    public class Address
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PhoneNumber { get; set; }
    }
}

namespace Nop.Core.Domain.Localization
{
    public class Language
    {
        public string LanguageCulture { get; set; }
    }
}

namespace Nop.Core.Domain.Logging
{
    /// <summary>
    /// Two of nopCommerce's levels. Debug, Warning and Fatal are left out.
    /// </summary>
    public enum LogLevel
    {
        Information = 20,
        Error = 40
    }
}

namespace Nop.Core.Domain.Orders
{
    public class Order
    {
        public int Id { get; set; }

        public int CustomerId { get; set; }

        public decimal OrderTotal { get; set; }

        public PaymentStatus PaymentStatus { get; set; }

        public string AuthorizationTransactionId { get; set; }

        public string AuthorizationTransactionCode { get; set; }

        public string CustomOrderNumber { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public Dictionary<string, object> CustomValues { get; set; } = new Dictionary<string, object>();
    }

    public class OrderNote
    {
        public int OrderId { get; set; }

        public string Note { get; set; }

        public bool DisplayToCustomer { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }

    public class ShoppingCartItem
    {
        public int CustomerId { get; set; }

        public int ProductId { get; set; }
    }

    public class RecurringPayment
    {
        public int InitialOrderId { get; set; }
    }
}

namespace Nop.Core.Domain.Payments
{
    /// <summary>
    /// Three of nopCommerce's statuses. Authorized, PartiallyRefunded and Voided are left out.
    /// </summary>
    public enum PaymentStatus
    {
        Pending = 10,
        Paid = 30,
        Refunded = 40
    }

    public class PaymentSettings : Nop.Core.Configuration.ISettings
    {
    }
}
