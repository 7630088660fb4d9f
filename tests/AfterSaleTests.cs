/*
 * Tests of what follows checkout: refunds, recurring charges, cancelling a recurring payment and
 * retrying an unpaid order, the actions offered on the order's completed page. Each test places
 * and pays orders through a Shop and posts the action. It then checks the order's PaymentStatus in
 * OrderService and, where money moves, the transactions the gateway recorded. Refusals from the
 * gateway or the plug-in are checked as text on the order page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core.Domain.Payments;
using Xunit;

namespace Nop.Plugin.Payments.VivaWallet.Tests
{
    public class AfterSaleTests
    {
        /// <summary>
        /// Product 2 is the recurring product the subscription tests need, and product 1 is not
        /// recurring.
        /// </summary>
        private const int Book = 1, Subscription = 2;

        private static async Task<string> OrderPage(Shop shop, int orderId)
        {
            return await shop.Client.GetStringAsync($"/checkout/completed/{orderId}");
        }

        [Fact]
        public async Task RefundReturnsTheTotalAtTheGatewayAndMarksTheOrderRefunded()
        {
            using var shop = new Shop();
            var paymentPage = await shop.PlaceOrder(new[] { Book });
            await shop.PayAndReturn(paymentPage);
            var order = shop.Orders.Orders.Single();
            Assert.Contains("formaction=\"/Home/Refund\"", await OrderPage(shop, order.Id));

            await shop.Post("/Home/Refund", ("orderId", order.Id.ToString()));

            Assert.Equal(PaymentStatus.Refunded, order.PaymentStatus);
            // The gateway lists an order's transactions oldest first, so index 1 is the refund,
            // whose ParentId must be the payment id the plug-in kept. 2150 is the order total of
            // 21.50 in hundredths.
            var transactions = (await shop.GatewayJson($"api/transactions/?ordercode={Shop.Code(paymentPage)}")).GetProperty("Transactions");
            Assert.Equal(order.AuthorizationTransactionId, transactions[1].GetProperty("ParentId").GetString());
            Assert.Equal(2150, transactions[1].GetProperty("Amount").GetInt64());
        }

        [Fact]
        public async Task ARefundTheGatewayRefusesShowsItsTextAndKeepsTheOrderPaid()
        {
            using var shop = new Shop();
            var order = await shop.PlacePaidOrder(Book);
            // An unknown transaction id makes the gateway answer ErrorCode 403 with its text, so
            // the refund fails and the order stays Paid.
            order.AuthorizationTransactionId = Guid.NewGuid().ToString();

            await shop.Post("/Home/Refund", ("orderId", order.Id.ToString()));

            Assert.Equal(PaymentStatus.Paid, order.PaymentStatus);
            Assert.Contains("Invalid transaction or amount", await OrderPage(shop, order.Id));
        }

        [Fact]
        public async Task TheNextRecurringPaymentStoresANewPaidOrder()
        {
            using var shop = new Shop();
            var order = await shop.PlacePaidOrder(Subscription);
            Assert.Contains("Process next payment", await OrderPage(shop, order.Id));

            await shop.Post("/Home/ProcessNextPayment", ("orderId", order.Id.ToString()));

            var next = shop.Orders.Orders.Last();
            Assert.NotEqual(order.Id, next.Id);
            Assert.Equal(PaymentStatus.Paid, next.PaymentStatus);
            Assert.Equal(order.OrderTotal, next.OrderTotal);
        }

        [Fact]
        public async Task ARecurringPaymentWithoutAChargeableTransactionShowsTheErrorsAndStoresNoOrder()
        {
            using var shop = new Shop();
            // This assumes order ids follow the order count, so it is the id the unpaid
            // subscription order will get.
            var unpaid = shop.Orders.Orders.Count + 1;
            await shop.PlaceOrder(new[] { Subscription });
            var declined = await shop.PlacePaidOrder(Book);

            await shop.Post("/Home/ProcessNextPayment", ("orderId", unpaid.ToString()));
            // The unpaid order has no transaction to charge from, and the page shows the reason
            // text of an HTTP 405 answer. The book order's gateway order does not allow recurring,
            // so the gateway refuses that charge.
            Assert.Contains("class=\"error\">Method Not Allowed", await OrderPage(shop, unpaid));
            await shop.Post("/Home/ProcessNextPayment", ("orderId", declined.Id.ToString()));
            Assert.Contains("Invalid transaction does not allow recurring charge", await OrderPage(shop, declined.Id));
            Assert.Equal(2, shop.Orders.Orders.Count);
        }

        [Fact]
        public async Task CancelRecurringPaymentIsNotSupported()
        {
            using var shop = new Shop();
            var order = await shop.PlacePaidOrder(Subscription);

            await shop.Post("/Home/CancelRecurringPayment", ("orderId", order.Id.ToString()));

            Assert.Contains("Recurring payment not supported", await OrderPage(shop, order.Id));
        }

        [Fact]
        public async Task RetryIsOfferedForAPendingOrderOlderThanAMinuteAndSendsTheBuyerToTheGatewayAgain()
        {
            using var shop = new Shop();
            await shop.PlaceOrder(new[] { Book });
            var paid = await shop.PlacePaidOrder(Book);
            var pending = shop.Orders.Orders[0];
            Assert.DoesNotContain("Retry payment", await OrderPage(shop, pending.Id));

            // Backdating both orders by two minutes puts them past the one-minute limit, and only
            // the order that is still pending gets the retry button.
            pending.CreatedOnUtc = paid.CreatedOnUtc = DateTime.UtcNow.AddMinutes(-2);
            Assert.Contains("Retry payment", await OrderPage(shop, pending.Id));
            Assert.DoesNotContain("Retry payment", await OrderPage(shop, paid.Id));
            var retry = await shop.Post("/Home/RetryPayment", ("orderId", pending.Id.ToString()));
            Assert.StartsWith($"{shop.GatewayUrl}/web/newtransaction.aspx?ref=", retry.Headers.Location.ToString());
        }
    }
}
