// Part of the stand-in host (see Program.cs): the shop pages the platform would offer.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Payments;
using Nop.Services.Catalog;
using Nop.Services.Messages;
using Nop.Services.Orders;
using Nop.Services.Payments;

namespace Nop.Web.Controllers
{
    /// <summary>
    /// The shop: the cart and checkout through the payment method, and the order page with the calls
    /// the platform's admin order pages make.
    /// </summary>
    public class HomeController : Controller
    {
        private readonly IWorkContext _workContext;
        private readonly ProductService _productService;
        private readonly ShoppingCartService _shoppingCartService;
        private readonly IOrderTotalCalculationService _orderTotalCalculationService;
        private readonly OrderService _orderService;
        private readonly INotificationService _notificationService;
        private readonly IPaymentMethod _paymentMethod;

        public HomeController(IWorkContext workContext,
            ProductService productService,
            ShoppingCartService shoppingCartService,
            IOrderTotalCalculationService orderTotalCalculationService,
            OrderService orderService,
            INotificationService notificationService,
            IPaymentMethod paymentMethod)
        {
            _workContext = workContext;
            _productService = productService;
            _shoppingCartService = shoppingCartService;
            _orderTotalCalculationService = orderTotalCalculationService;
            _orderService = orderService;
            _notificationService = notificationService;
            _paymentMethod = paymentMethod;
        }

        public IActionResult Index()
        {
            var cart = _shoppingCartService.GetShoppingCart(_workContext.CurrentCustomer);
            ViewBag.Products = _productService.Products;
            ViewBag.Cart = cart.Select(i => _productService.GetProductById(i.ProductId)).ToList();
            ViewBag.Total = OrderTotal(cart);
            ViewBag.PaymentMethod = _paymentMethod.HidePaymentMethod(cart) ? null : _paymentMethod;
            return View();
        }

        [HttpPost]
        public IActionResult AddToCart(int productId)
        {
            _shoppingCartService.Items.Add(new ShoppingCartItem { CustomerId = _workContext.CurrentCustomer.Id, ProductId = productId });
            return RedirectToAction("Index");
        }

        [HttpPost]
        public IActionResult Confirm(IFormCollection form)
        {
            var customer = _workContext.CurrentCustomer;
            var cart = _shoppingCartService.GetShoppingCart(customer);
            var errors = _paymentMethod.ValidatePaymentForm(form);
            if (!cart.Any() || ShowErrors(errors))
                return RedirectToAction("Index");

            var paymentInfo = _paymentMethod.GetPaymentInfo(form);
            paymentInfo.CustomerId = customer.Id;
            paymentInfo.OrderTotal = OrderTotal(cart);
            var result = _paymentMethod.ProcessPayment(paymentInfo);
            if (ShowErrors(result.Errors))
                return RedirectToAction("Index");

            var order = InsertOrder(paymentInfo, result);
            // Only the initial order id is stored on the record. nopCommerce's recurring payment
            // also holds the cycle length, the cycle period and the total cycles.
            if (cart.Any(i => _productService.GetProductById(i.ProductId).IsRecurring))
                _orderService.RecurringPayments.Add(new RecurringPayment { InitialOrderId = order.Id });
            _shoppingCartService.Items.RemoveAll(i => i.CustomerId == customer.Id);
            return PostProcessPayment(order);
        }

        public IActionResult Completed(int orderId)
        {
            var order = _orderService.GetOrderById(orderId);
            if (order == null)
                return NotFound();
            ViewBag.Notes = _orderService.OrderNotes.Where(n => n.OrderId == orderId).ToList();
            ViewBag.CanRefund = _paymentMethod.SupportRefund && order.PaymentStatus == PaymentStatus.Paid;
            ViewBag.IsRecurring = _orderService.SearchRecurringPayments(0, 0, orderId).Count > 0;
            ViewBag.CanRetry = _paymentMethod.CanRePostProcessPayment(order);
            return View(order);
        }

        [HttpPost]
        public IActionResult Refund(int orderId)
        {
            var order = _orderService.GetOrderById(orderId);
            // Always refunds the whole order total, and the order is then marked Refunded.
            // nopCommerce's admin refund goes through its order processing service, which also
            // allows a partial amount, sets PartiallyRefunded for it and records the refunded
            // amount.
            var result = _paymentMethod.Refund(new RefundPaymentRequest { Order = order, AmountToRefund = order.OrderTotal });
            if (!ShowErrors(result.Errors))
            {
                order.PaymentStatus = PaymentStatus.Refunded;
                _orderService.UpdateOrder(order);
            }
            return RedirectToRoute("CheckoutCompleted", new { orderId });
        }

        [HttpPost]
        public IActionResult ProcessNextPayment(int orderId)
        {
            var initialOrder = _orderService.GetOrderById(orderId);
            var paymentInfo = new ProcessPaymentRequest
            {
                InitialOrder = initialOrder,
                CustomerId = initialOrder.CustomerId,
                OrderTotal = initialOrder.OrderTotal
            };
            var result = _paymentMethod.ProcessRecurringPayment(paymentInfo);
            if (ShowErrors(result.Errors))
                return RedirectToRoute("CheckoutCompleted", new { orderId });
            return RedirectToRoute("CheckoutCompleted", new { orderId = InsertOrder(paymentInfo, result).Id });
        }

        [HttpPost]
        public IActionResult CancelRecurringPayment(int orderId)
        {
            // The request goes out empty, with no order. nopCommerce's request carries the initial
            // order. The RecurringPayments record stays in place here whatever the result.
            ShowErrors(_paymentMethod.CancelRecurringPayment(new CancelRecurringPaymentRequest()).Errors);
            return RedirectToRoute("CheckoutCompleted", new { orderId });
        }

        [HttpPost]
        public IActionResult RetryPayment(int orderId)
        {
            return PostProcessPayment(_orderService.GetOrderById(orderId));
        }

        private decimal OrderTotal(IList<ShoppingCartItem> cart)
        {
            return _orderTotalCalculationService.GetShoppingCartTotal(cart) + _paymentMethod.GetAdditionalHandlingFee(cart);
        }

        private Order InsertOrder(ProcessPaymentRequest paymentInfo, ProcessPaymentResult result)
        {
            var order = new Order
            {
                CustomerId = paymentInfo.CustomerId,
                OrderTotal = paymentInfo.OrderTotal,
                PaymentStatus = result.NewPaymentStatus,
                CustomValues = paymentInfo.CustomValues,
                CreatedOnUtc = DateTime.UtcNow
            };
            _orderService.InsertOrder(order);
            order.CustomOrderNumber = order.Id.ToString();
            return order;
        }

        /// <summary>
        /// The payment method sends the buyer on itself (to its gateway); otherwise the order page follows.
        /// </summary>
        private IActionResult PostProcessPayment(Order order)
        {
            _paymentMethod.PostProcessPayment(new PostProcessPaymentRequest { Order = order });
            if (Response.Headers.Location.Count > 0)
                return new EmptyResult();
            return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });
        }

        private bool ShowErrors(IList<string> errors)
        {
            foreach (var error in errors)
                _notificationService.ErrorNotification(error);
            return errors.Count > 0;
        }
    }
}
