// Stand-in for the shop platform's services (Nop.Services): the members the plug-in and the stand-in
// host call, each kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Logging;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Payments;
using Nop.Services.Catalog;

namespace Nop.Services.Catalog
{
    public interface IProductService
    {
        Product GetProductById(int productId);
    }

    public class ProductService : IProductService
    {
        public List<Product> Products { get; } = new List<Product>();

        public Product GetProductById(int productId)
        {
            return Products.FirstOrDefault(p => p.Id == productId);
        }
    }
}

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        T LoadSetting<T>() where T : ISettings, new();

        void SaveSetting<T>(T settings) where T : ISettings, new();
    }

    /// <summary>
    /// Keeps each settings type as JSON, so every load gives a fresh copy of what was last saved.
    /// </summary>
    public class SettingService : ISettingService
    {
        /// <summary>
        /// Settings live only in this dictionary and are gone when the process ends. nopCommerce
        /// keeps each setting in its database.
        /// </summary>
        private readonly Dictionary<Type, string> _settings = new Dictionary<Type, string>();

        public T LoadSetting<T>() where T : ISettings, new()
        {
            return _settings.TryGetValue(typeof(T), out var json) ? JsonSerializer.Deserialize<T>(json) : new T();
        }

        public void SaveSetting<T>(T settings) where T : ISettings, new()
        {
            _settings[typeof(T)] = JsonSerializer.Serialize(settings);
        }
    }
}

namespace Nop.Services.Customers
{
    public interface ICustomerService
    {
        Customer GetCustomerById(int customerId);

        Address GetCustomerBillingAddress(Customer customer);
    }

    public class CustomerService : ICustomerService
    {
        public List<Customer> Customers { get; } = new List<Customer>();

        public Dictionary<int, Address> BillingAddresses { get; } = new Dictionary<int, Address>();

        public Customer GetCustomerById(int customerId)
        {
            return Customers.FirstOrDefault(c => c.Id == customerId);
        }

        public Address GetCustomerBillingAddress(Customer customer)
        {
            return BillingAddresses.GetValueOrDefault(customer.Id);
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILocalizationService
    {
        void AddOrUpdatePluginLocaleResource(string resourceName, string resourceValue, string languageCulture = null);

        void DeletePluginLocaleResource(string resourceName);

        string GetResource(string resourceKey);
    }

    /// <summary>
    /// Keeps the texts per language culture; a text added with no culture goes to every language.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly IWorkContext _workContext;
        private readonly Dictionary<string, Dictionary<string, string>> _resources;

        public LocalizationService(IWorkContext workContext, IEnumerable<Language> languages)
        {
            _workContext = workContext;
            _resources = languages.ToDictionary(l => l.LanguageCulture, l => new Dictionary<string, string>());
        }

        public void AddOrUpdatePluginLocaleResource(string resourceName, string resourceValue, string languageCulture = null)
        {
            foreach (var culture in _resources.Where(r => languageCulture == null || r.Key == languageCulture))
                culture.Value[resourceName] = resourceValue;
        }

        public void DeletePluginLocaleResource(string resourceName)
        {
            foreach (var culture in _resources.Values)
                culture.Remove(resourceName);
        }

        public string GetResource(string resourceKey)
        {
            return _resources.GetValueOrDefault(_workContext.WorkingLanguage.LanguageCulture)?.GetValueOrDefault(resourceKey) ?? resourceKey;
        }
    }
}

namespace Nop.Services.Logging
{
    public interface ILogger
    {
        void InsertLog(LogLevel logLevel, string shortMessage, string fullMessage = "");
    }

    public class Logger : ILogger
    {
        public List<string> Entries { get; } = new List<string>();

        public void InsertLog(LogLevel logLevel, string shortMessage, string fullMessage = "")
        {
            // Entries go only to the console and this list. nopCommerce writes log records to its
            // database.
            var entry = $"{logLevel}: {shortMessage} {fullMessage}";
            Entries.Add(entry);
            Console.WriteLine(entry);
        }
    }
}

namespace Nop.Services.Messages
{
    public interface INotificationService
    {
        void SuccessNotification(string message);

        void ErrorNotification(string message);
    }

    /// <summary>
    /// Keeps the notifications until the page shows them.
    /// </summary>
    public class NotificationService : INotificationService
    {
        public List<(bool Success, string Message)> Notifications { get; } = new List<(bool, string)>();

        public void SuccessNotification(string message)
        {
            Notifications.Add((true, message));
        }

        public void ErrorNotification(string message)
        {
            Notifications.Add((false, message));
        }
    }
}

namespace Nop.Services.Orders
{
    public interface IOrderService
    {
        Order GetOrderById(int orderId);

        void UpdateOrder(Order order);

        void InsertOrderNote(OrderNote orderNote);

        IList<RecurringPayment> SearchRecurringPayments(int storeId = 0, int customerId = 0, int initialOrderId = 0);
    }

    public class OrderService : IOrderService
    {
        public List<Order> Orders { get; } = new List<Order>();

        public List<OrderNote> OrderNotes { get; } = new List<OrderNote>();

        public List<RecurringPayment> RecurringPayments { get; } = new List<RecurringPayment>();

        public void InsertOrder(Order order)
        {
            // The id is the list count plus one, not a database identity as in nopCommerce.
            // Nothing here removes orders, so ids stay unique.
            order.Id = Orders.Count + 1;
            Orders.Add(order);
        }

        public Order GetOrderById(int orderId)
        {
            return Orders.FirstOrDefault(o => o.Id == orderId);
        }

        public void UpdateOrder(Order order)
        {
            Orders[Orders.FindIndex(o => o.Id == order.Id)] = order;
        }

        public void InsertOrderNote(OrderNote orderNote)
        {
            OrderNotes.Add(orderNote);
        }

        public IList<RecurringPayment> SearchRecurringPayments(int storeId = 0, int customerId = 0, int initialOrderId = 0)
        {
            // storeId and customerId are ignored, and an initialOrderId of 0 matches every record.
            // nopCommerce filters on all three.
            return RecurringPayments.Where(r => initialOrderId == 0 || r.InitialOrderId == initialOrderId).ToList();
        }
    }

    public interface IOrderProcessingService
    {
        void MarkOrderAsPaid(Order order);
    }

    public class OrderProcessingService : IOrderProcessingService
    {
        private readonly IOrderService _orderService;

        public OrderProcessingService(IOrderService orderService)
        {
            _orderService = orderService;
        }

        public void MarkOrderAsPaid(Order order)
        {
            // Only the status is set and saved. nopCommerce's version also checks that the order
            // may be marked paid, stamps the paid date and adds an order note.
            order.PaymentStatus = PaymentStatus.Paid;
            _orderService.UpdateOrder(order);
        }
    }

    public interface IOrderTotalCalculationService
    {
        decimal GetShoppingCartTotal(IList<ShoppingCartItem> cart);
    }

    public class OrderTotalCalculationService : IOrderTotalCalculationService
    {
        private readonly IProductService _productService;

        public OrderTotalCalculationService(IProductService productService)
        {
            _productService = productService;
        }

        public decimal GetShoppingCartTotal(IList<ShoppingCartItem> cart)
        {
            // Each item adds its product's price once, with no quantity, discounts, tax or
            // shipping, all of which nopCommerce's total includes. A missing product throws a
            // NullReferenceException.
            return cart.Sum(i => _productService.GetProductById(i.ProductId).Price);
        }
    }

    public interface IShoppingCartService
    {
        IList<ShoppingCartItem> GetShoppingCart(Customer customer);
    }

    public class ShoppingCartService : IShoppingCartService
    {
        public List<ShoppingCartItem> Items { get; } = new List<ShoppingCartItem>();

        public IList<ShoppingCartItem> GetShoppingCart(Customer customer)
        {
            return Items.Where(i => i.CustomerId == customer.Id).ToList();
        }
    }
}
