/*
 * Tests of the buyer's path: the installment and recurring texts on the payment info, placing an
 * order (which creates a gateway order and redirects to the gateway's page), paying there and
 * returning to Success, and the Error and CancelOrder pages. Each test runs a Shop configured as
 * it needs and compares the order in OrderService with what the gateway's API reports.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Nop.Core.Domain.Payments;
using Xunit;

namespace Nop.Plugin.Payments.VivaWallet.Tests
{
    public class CheckoutTests
    {
        private const int Book = 1, Subscription = 2;

        [Fact]
        public async Task PaymentInfoShowsInstallmentsAboveTheThresholdAndTheRecurringTextForARecurringProduct()
        {
            // In these cases the installments list needs the cart over freeInstallmentsAfter and
            // MaxInstallments above 0. The subscription alone stays under 15, adding the book
            // lifts the cart over it, and MaxInstallments 0 removes the list again.
            using var shop = new Shop(maxInstallments: 6, freeInstallmentsAfter: 15);
            await shop.Post("/Home/AddToCart", ("productId", Subscription.ToString()));
            var page = await shop.Client.GetStringAsync("/");
            Assert.DoesNotContain("name=\"installments\"", page);
            Assert.Contains("Recurring Payment Info", page);

            await shop.Post("/Home/AddToCart", ("productId", Book.ToString()));
            page = await shop.Client.GetStringAsync("/");
            Assert.Contains("You can select 6 installments from here", page);
            Assert.Contains("<option>6</option>", page);

            shop.Configure(maxInstallments: 0);
            page = await shop.Client.GetStringAsync("/");
            Assert.DoesNotContain("name=\"installments\"", page);
        }

        [Fact]
        public async Task TheChosenInstallmentsAreKeptOnTheOrderAndANonNumericValueKeepsNone()
        {
            using var shop = new Shop();
            await shop.PlaceOrder(new[] { Book }, ("installments", "3"));
            await shop.PlaceOrder(new[] { Book }, ("installments", "abc"));

            // Installments 3 are kept as an integer, and a value that does not parse leaves
            // CustomValues empty rather than storing 0.
            Assert.Equal(3, shop.Orders.Orders[0].CustomValues["installments"]);
            Assert.Empty(shop.Orders.Orders[1].CustomValues);
        }

        [Fact]
        public async Task PlacingAnOrderCreatesTheGatewayOrderAndSendsTheBuyerToItsPage()
        {
            using var shop = new Shop(maxInstallments: 6);
            var paymentPage = await shop.PlaceOrder(new[] { Book, Subscription });

            var order = shop.Orders.Orders.Single();
            Assert.Equal(PaymentStatus.Pending, order.PaymentStatus);
            // The order total of 31.5 reaches the gateway as Amount 3150 in hundredths, and its
            // page shows it back as 31.50. The order endpoint answers every property as a string,
            // hence GetString even for numbers and booleans. AllowRecurring is True because the
            // cart holds the recurring product.
            Assert.Equal(31.5m, order.OrderTotal);
            Assert.StartsWith($"{shop.GatewayUrl}/web/newtransaction.aspx?ref=", paymentPage);
            Assert.EndsWith("&lang=en-US", paymentPage);
            var gatewayOrder = await shop.GatewayJson($"api/orders/{Shop.Code(paymentPage)}");
            Assert.Equal("3150", gatewayOrder.GetProperty("Amount").GetString());
            Assert.Equal(order.Id.ToString(), gatewayOrder.GetProperty("MerchantTrns").GetString());
            Assert.Equal("True", gatewayOrder.GetProperty("AllowRecurring").GetString());
            Assert.Equal("6", gatewayOrder.GetProperty("MaxInstallments").GetString());
            Assert.Contains("Amount: 31.50", await shop.Gateway.GetStringAsync(paymentPage));
        }

        [Fact]
        public async Task AWrongShopCodeSendsTheBuyerToTheErrorPageWithTheGatewaysText()
        {
            // The gateway accepts only SourceCode 4321, so shop code 9999 makes it answer
            // ErrorCode 404 with Invalid SourceCode, and the plug-in sends the buyer to its error
            // page with that text.
            using var shop = new Shop(shopCode: "9999");
            var errorPage = await shop.PlaceOrder(new[] { Book });

            Assert.Contains("Invalid SourceCode", await shop.Client.GetStringAsync(errorPage));
        }

        [Fact]
        public async Task PayingMarksTheOrderPaidAndLandsOnCheckoutCompleted()
        {
            using var shop = new Shop(maxInstallments: 6);
            var paymentPage = await shop.PlaceOrder(new[] { Book });
            var response = await shop.PayAndReturn(paymentPage, "3");

            var order = shop.Orders.Orders.Single();
            var transaction = (await shop.GatewayJson($"api/transactions/?ordercode={Shop.Code(paymentPage)}")).GetProperty("Transactions")[0];
            Assert.Equal($"/checkout/completed/{order.Id}", response.Headers.Location.ToString());
            Assert.Equal(PaymentStatus.Paid, order.PaymentStatus);
            // The gateway's transaction id becomes AuthorizationTransactionId, and the chosen
            // installments, 3, become AuthorizationTransactionCode.
            Assert.Equal(transaction.GetProperty("TransactionId").GetString(), order.AuthorizationTransactionId);
            Assert.Equal("3", order.AuthorizationTransactionCode);
            Assert.Contains("Total Installments 3", await shop.Client.GetStringAsync(response.Headers.Location));
        }

        [Fact]
        public async Task SuccessWithoutAPaidTransactionShowsWhyTheOrderIsNotComplete()
        {
            using var shop = new Shop();
            var paymentPage = await shop.PlaceOrder(new[] { Book });

            // Without s, Success has no order to look up. With s but before paying, the gateway
            // lists no transaction, so the order stays Pending.
            Assert.Contains("No order ID", await shop.Client.GetStringAsync("/Plugins/PaymentVivaWallet/Success"));
            Assert.Contains("Transaction not completed", await shop.Client.GetStringAsync($"/Plugins/PaymentVivaWallet/Success?s={Shop.Code(paymentPage)}"));
            Assert.Equal(PaymentStatus.Pending, shop.Orders.Orders.Single().PaymentStatus);
        }

        [Fact]
        public async Task SuccessWithAnApiKeyTheGatewayRefusesShowsTheResultPage()
        {
            using var shop = new Shop();
            var paymentPage = await shop.PlaceOrder(new[] { Book });
            // After the shop's API key changes, the gateway answers 401 to the plug-in's calls on
            // return, and Success still answers 200 with the bank's failure text.
            shop.Configure(apiKey: "wrong");
            var response = await shop.PayAndReturn(paymentPage);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Unfortunately, your order could not be completed by the bank.", await response.Content.ReadAsStringAsync());
            Assert.Equal(PaymentStatus.Pending, shop.Orders.Orders.Single().PaymentStatus);
        }

        [Fact]
        public async Task CancellingAtTheGatewayShowsTheOrderAndAnErrorWithoutOrderShowsTheMessage()
        {
            using var shop = new Shop();
            var paymentPage = await shop.PlaceOrder(new[] { Book });
            var cancel = (await shop.Gateway.GetStringAsync(paymentPage)).Split("href=\"http://localhost")[1].Split('"')[0];

            Assert.Contains($"Order: {shop.Orders.Orders.Single().Id}", await shop.Client.GetStringAsync(cancel));
            Assert.Contains("<p>Declined</p>", await shop.Client.GetStringAsync("/Plugins/PaymentVivaWallet/Error?message=Declined"));
        }

        [Fact]
        public async Task CancelOrderGoesToTheHomePage()
        {
            using var shop = new Shop();
            var response = await shop.Client.GetAsync("/Plugins/PaymentVivaWallet/CancelOrder");

            Assert.Equal("/", response.Headers.Location.ToString());
        }
    }
}
