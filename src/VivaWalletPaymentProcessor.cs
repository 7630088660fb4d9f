/*
 * Pays for store orders through Viva Wallet by sending the customer to the gateway's own payment
 * page. At checkout, ProcessPayment leaves the payment Pending without calling out.
 * PostProcessPayment then posts an order to the gateway's api/orders endpoint and redirects the
 * browser either to the gateway's payment page or to the plugin's error route. Refund and
 * ProcessRecurringPayment call api/transactions/{id} with the AuthorizationTransactionId stored on
 * the order: DELETE sends money back and POST charges again. Each of these three calls first
 * replaces the public _rc and _rr fields, then uses them. The licence status is read once in the
 * constructor and hides the method at checkout when expired. Install saves default settings and
 * locale strings, and Uninstall deletes the strings. OrderOptions and CancelTrans are the request
 * bodies sent to the gateway.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Nop.Core;
using Nop.Core.Domain.Logging;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Payments;
using Nop.Plugin.Payments.VivaWallet.Controllers;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Orders;
using Nop.Services.Payments;
using Nop.Services.Plugins;
using TeldeLor.Licence;
using System;
using System.Collections.Generic;
using System.Text.Json;
using RestSharp;
using RestSharp.Authenticators;

namespace Nop.Plugin.Payments.VivaWallet
{
    /// <summary>
    /// Payment method the store calls at checkout, refund and recurring-charge time; it reads its
    /// settings on every call rather than copying them.
    /// </summary>
    public class VivaWalletPaymentProcessor : BasePlugin, IPaymentMethod
    {
        /// <summary>
        /// Module name passed to the licence check in the constructor together with the store
        /// location and ActivationCode.
        /// </summary>
        private readonly string ModuleName = "VivaWallet Payment Module";
        #region Fields

        /// <summary>
        /// Holds MerchantID, ConfirmationPwd, BankURL, ShopName, the installment limits and
        /// AdditionalFee, all read at call time by the methods below.
        /// </summary>
        private readonly VivaWalletPaymentSettings _VivaWalletPaymentSettings;
        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// Gives access to the current HttpContext, whose Response is redirected at the end of
        /// PostProcessPayment.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILocalizationService _localizationService;
        private readonly ICustomerService _customerService;
        private readonly IOrderService _orderService;
        private readonly IWorkContext _workContext;
        private readonly ILogger _logger;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Dependencies are injected; the licence check at the end runs once per instance, so a
        /// changed ActivationCode only takes effect in a newly constructed processor.
        /// </summary>
        public VivaWalletPaymentProcessor(VivaWalletPaymentSettings VivaWalletPaymentSettings,
            IWorkContext workContext,
            IOrderService orderService,
            ICustomerService customerService,
            ISettingService settingService,
            IHttpContextAccessor httpContextAccessor,
            IWebHelper webHelper,
            ILocalizationService localizationService,
            ILogger logger)
        {
            _VivaWalletPaymentSettings = VivaWalletPaymentSettings;
            _settingService = settingService;
            _httpContextAccessor = httpContextAccessor;
            _customerService = customerService;
            _orderService = orderService;
            _webHelper = webHelper;
            _workContext = workContext;
            _localizationService = localizationService;
            _logger = logger;
            // The result is kept in _LicenceType, which only HidePaymentMethod reads.
            _LicenceType = LicStatus.Check(_webHelper.GetStoreLocation(null), ModuleName, _VivaWalletPaymentSettings.ActivationCode);
        }

        #endregion Ctor

        #region Properties
        public static int _retries;
        /// <summary>
        /// Licence status fixed at construction; only LicType.Expired changes behaviour.
        /// </summary>
        private LicType _LicenceType;
        #endregion Properties

        #region Utilities
        #endregion Utilities

        #region Public Properties

        /// <summary>
        /// Gets a configuration page URL
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            // Appends the admin configure route of the plugin's controller to the store location.
            return $"{_webHelper.GetStoreLocation()}Admin/PaymentVivaWallet/Configure";
        }

        /// <summary>
        /// No money moves here: the order is placed as Pending, and the customer pays later on the
        /// gateway page reached through PostProcessPayment.
        /// </summary>
        public ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult
            {
                NewPaymentStatus = PaymentStatus.Pending
            };
            return result;
        }
        /// <summary>
        /// Client and request of the most recent gateway call; PostProcessPayment, Refund and
        /// ProcessRecurringPayment each overwrite both before sending.
        /// </summary>
        public RestClient _rc;
        public RestRequest _rr;
        /// <summary>
        /// Runs after the order is placed: builds an OrderOptions body, posts it to api/orders, and
        /// redirects the customer according to the ErrorCode in the reply. It throws if the reply
        /// has no deserialisable body.
        /// </summary>
        public void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            // The customer must have a billing address, since FirstName, LastName and PhoneNumber
            // are read from it below without a null check.
            var customer = _customerService.GetCustomerById(postProcessPaymentRequest.Order.CustomerId);
            var billingAddress = _customerService.GetCustomerBillingAddress(customer);
            // Guid.Parse accepts braced, upper-case and other GUID forms, and ToString gives the
            // 36-character lower-case hyphenated form used as the Basic-auth user name. A
            // MerchantID that is not a GUID throws FormatException before any request is made.
            var merchantId = Guid.Parse(_VivaWalletPaymentSettings.MerchantID).ToString();
            string pwd = _VivaWalletPaymentSettings.ConfirmationPwd;
            // Culture name such as "el-GR", sent both in the body and in the redirect URL so the
            // gateway page matches the store language.
            var language = _workContext.WorkingLanguage.LanguageCulture;
            // BankURL is the base address; every request path below is relative to it.
            _rc = new RestClient(_VivaWalletPaymentSettings.BankURL);
            _rr = new RestRequest("api/orders", Method.POST);
            var oOptions = new OrderOptions
            {
                Amount = (long)(postProcessPaymentRequest.Order.OrderTotal * 100),
                SourceCode = _VivaWalletPaymentSettings.ShopName,
                MerchantTrns = postProcessPaymentRequest.Order.Id.ToString(),
                email = customer.Email,
                FullName = $"{billingAddress.FirstName} {billingAddress.LastName}",
                Phone = billingAddress.PhoneNumber,
                requestLang = language
            };
            oOptions.Tags.Add("This is test trans");
            oOptions.Tags.Add("This is test trans2");
            oOptions.Tags.Add("This is test trans3");
            oOptions.Tags.Add("This is test trans4");
            // Looks up recurring payments whose initial order is this order. Exactly one match
            // turns AllowRecurring on; none or several leave it false.
            var recOrders = _orderService.SearchRecurringPayments(0, 0, postProcessPaymentRequest.Order.Id);
            oOptions.AllowRecurring = recOrders.Count == 1;
            // Failures while serialising or logging are swallowed so the payment request is still
            // sent. The log is written before maxInstallments is set, so the logged body never
            // shows installments.
            try
            {
                _logger.InsertLog(LogLevel.Information, "Viva Wallet orderOption Req", JsonSerializer.Serialize(oOptions));
            }
            catch (Exception)
            {
            }

            // Installments are offered only when MaxInstallments is non-zero and the total is
            // strictly above FreeInstallmentsAfter. For example, with 12 and 100, a total of 100
            // sends 0 and a total of 100.01 sends 12.
            if (_VivaWalletPaymentSettings.MaxInstallments != 0)
            {
                if (postProcessPaymentRequest.Order.OrderTotal > _VivaWalletPaymentSettings.FreeInstallmentsAfter)
                {
                    oOptions.maxInstallments = _VivaWalletPaymentSettings.MaxInstallments;
                }
            }

            // RestSharp adds the public properties of the object as request parameters, so
            // property names become parameter names.
            _rr.AddObject(oOptions);
            // HTTP Basic authentication uses the normalised merchant id as the user name and the
            // API key as the password.
            _rc.Authenticator = new HttpBasicAuthenticator(merchantId, pwd); //VivaWalletApi
            // Data is null when the call fails at the transport level or the body cannot be read
            // as an OrderResult.
            var response = _rc.Execute<OrderResult>(_rr);
            if (response.Data == null)
            {
                // Throwing here means no redirect is issued; the HTTP status description becomes
                // the exception message.
                throw new Exception(response.StatusDescription);
            }
            // ErrorCode 0 means the gateway created the order. Its OrderCode becomes the ref query
            // value on the hosted payment page, alongside the language.
            if (response.Data.ErrorCode == 0)
            {
                _httpContextAccessor.HttpContext.Response.Redirect($"{_VivaWalletPaymentSettings.BankURL}/web/newtransaction.aspx?ref={response.Data.OrderCode}&lang={ language}");
            }
            else
            {
                // Any other ErrorCode sends the customer to the plugin's error route with the
                // gateway's ErrorText as the message query value.
                _httpContextAccessor.HttpContext.Response.Redirect($"{_webHelper.GetStoreLocation()}Plugins/PaymentVivaWallet/error?message={response.Data.ErrorText}");
            }
        }

        /// <summary>
        /// Flat fee from settings, the same value the cart overload returns.
        /// </summary>
        public decimal GetAdditionalHandlingFee()
        {
            return _VivaWalletPaymentSettings.AdditionalFee;
        }

        /// <summary>
        /// Always returns an error, in line with SupportCapture being false.
        /// </summary>
        public CapturePaymentResult Capture(CapturePaymentRequest capturePaymentRequest)
        {
            var result = new CapturePaymentResult();
            result.AddError("Capture method not supported");
            return result;
        }

        /// <summary>
        /// Sends money back by issuing DELETE on the order's gateway transaction. Failures come
        /// back as errors on the result rather than as exceptions.
        /// </summary>
        public RefundPaymentResult Refund(RefundPaymentRequest refundPaymentRequest)
        {
            var result = new RefundPaymentResult();
            // Zero or a negative amount means the whole order. For example, AmountToRefund 0 on an
            // 80.00 order refunds 80.00, sent as 8000 cents.
            decimal amount = refundPaymentRequest.AmountToRefund <= decimal.Zero
                ? refundPaymentRequest.Order.OrderTotal
                : refundPaymentRequest.AmountToRefund;

            var merchantId = Guid.Parse(_VivaWalletPaymentSettings.MerchantID).ToString();
            string pwd = _VivaWalletPaymentSettings.ConfirmationPwd;

            // The order is reloaded by id; if it no longer exists, the result is returned with no
            // errors and no gateway call.
            var order = _orderService.GetOrderById(refundPaymentRequest.Order.Id);

            if (order == null)
                return result;

            _rc = new RestClient(_VivaWalletPaymentSettings.BankURL);
            // The transaction id saved on the order at authorisation time selects the gateway
            // transaction to reverse.
            var refundLink = string.Format("api/transactions/{0}", refundPaymentRequest.Order.AuthorizationTransactionId);
            _rr = new RestRequest(refundLink, Method.DELETE);
            var cancelTrans = new CancelTrans
            {
                ActionUser = "ByShop",
                Amount = (long)(amount * 100)
            };
           _rr.AddObject(cancelTrans);
            _rc.Authenticator = new HttpBasicAuthenticator(merchantId, pwd); //VivaWalletApi
            // Only ErrorCode and ErrorText are read from the reply, so the recurring result type
            // is reused here.
            var response = _rc.Execute<RecurringOrderResult>(_rr);
            // A missing body or a non-zero ErrorCode adds one error, using the gateway's ErrorText
            // or, without a body, the HTTP status description.
            if (response.Data == null || response.Data.ErrorCode != 0)
            {
                result.AddError(response.Data?.ErrorText ?? response.StatusDescription);
            }

            return result;
        }

        /// <summary>
        /// Always returns an error, in line with SupportVoid being false.
        /// </summary>
        public VoidPaymentResult Void(VoidPaymentRequest voidPaymentRequest)
        {
            var result = new VoidPaymentResult();
            result.AddError("Void method not supported");
            return result;
        }

        /// <summary>
        /// Charges the card again for a later cycle by posting to the gateway transaction of the
        /// initial order. It sets Paid only on a clean reply.
        /// </summary>
        public ProcessPaymentResult ProcessRecurringPayment(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult();
            // Without an initial order there is nothing to charge against; the result comes back
            // with no errors and no status set.
            if (processPaymentRequest.InitialOrder == null) return result;
            var customer = _customerService.GetCustomerById(processPaymentRequest.CustomerId);
            // An unknown customer throws instead of returning an error result.
            if (customer == null)
                throw new Exception("Customer cannot be loaded");
            
            var merchantId = Guid.Parse(_VivaWalletPaymentSettings.MerchantID).ToString();
            string pwd = _VivaWalletPaymentSettings.ConfirmationPwd;
            // The initial order is reloaded by id; a missing order returns the empty result
            // without calling the gateway.
            var order = _orderService.GetOrderById(processPaymentRequest.InitialOrder.Id);

            if (order == null)
                return result;

            _rc = new RestClient(_VivaWalletPaymentSettings.BankURL);
            // Posting to the initial transaction asks the gateway for a new charge on the same
            // card.
            _rr = new RestRequest($@"api/transactions/{order.AuthorizationTransactionId}", Method.POST);
            var recurringOrder = new RecurringOrder
            {
                Amount = (long)(processPaymentRequest.OrderTotal * 100),
                MerchantTrns = processPaymentRequest.InitialOrder.Id.ToString(),
                CustomerTrns = " Order No " + order.CustomOrderNumber + "Automatic Payment",
                ActionUser = "Automatic Payment Proccess",
                Installments = 0
            };
            // AuthorizationTransactionCode is read as the installment count. Null keeps 0, and a
            // non-numeric value makes int.Parse throw FormatException before the request is sent.
            if (order.AuthorizationTransactionCode != null)
                recurringOrder.Installments = int.Parse(order.AuthorizationTransactionCode);
            _rr.AddObject(recurringOrder);
            _rc.Authenticator = new HttpBasicAuthenticator(merchantId, pwd); //VivaWalletApi

            var response = _rc.Execute<RecurringOrderResult>(_rr);
            // A missing body, a declined charge (StatusId "E") or a non-zero ErrorCode returns the
            // errors, with the HTTP status description when there is no body.
            if (response.Data == null || response.Data.StatusId == "E" || response.Data.ErrorCode != 0)
            {
                // The declined status gets a fixed message even when ErrorCode is 0.
                if (response.Data?.StatusId == "E")
                {
                    result.AddError("Invalid transaction does not allow recurring charge");

                }
                else
                {
                    result.AddError(response.Data?.ErrorText ?? response.StatusDescription);
                }
                // Returning here leaves NewPaymentStatus unset, so a failed charge is never marked
                // Paid.
                return result;
            }

            // Only an ErrorCode of 0 marks the payment Paid.
            if (response.Data.ErrorCode == 0)
            {
                result.NewPaymentStatus = PaymentStatus.Paid;
            }


            return result;
        }

        /// <summary>
        /// Always returns an error, so recurring cycles are not cancelled at the gateway through
        /// this method.
        /// </summary>
        public CancelRecurringPaymentResult CancelRecurringPayment(CancelRecurringPaymentRequest cancelPaymentRequest)
        {
            var result = new CancelRecurringPaymentResult();
            result.AddError("Recurring payment not supported");
            return result;
        }

        /// <summary>
        /// Returns a value indicating whether payment method should be hidden during checkout
        /// </summary>
        /// <param name="cart">Shopping cart</param>
        /// <returns>true - hide; false - display.</returns>
        public bool HidePaymentMethod(IList<ShoppingCartItem> cart)
        {
            // Only an expired licence hides the method; every other LicType keeps it visible.
            if (_LicenceType == LicType.Expired) return true;
            return false;
        }

        /// <summary>
        /// Cart overload; the fee does not depend on the cart contents.
        /// </summary>
        public decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart)
        {
            return _VivaWalletPaymentSettings.AdditionalFee;
        }

        /// <summary>
        /// Accepts every payment-info form; no field is checked.
        /// </summary>
        public IList<string> ValidatePaymentForm(IFormCollection form)
        {
            return new List<string>();
        }

        public ProcessPaymentRequest GetPaymentInfo(IFormCollection form)
        {
            // A missing or non-numeric field parses to 0. For example, "6" stores 6 under
            // "installments", while "0" or "-2" store nothing.
            int.TryParse(form["installments"], out int installments);
            var customValues = new Dictionary<string, object>();
            if (installments > 0) customValues.Add("installments", installments);
            var paymentInfo = new ProcessPaymentRequest
            {
                CustomValues = customValues
            };
            return paymentInfo;
        }

        /// <summary>
        /// Gets a name of a view component for displaying plugin in public store ("payment info" checkout step)
        /// </summary>
        /// <returns>View component name</returns>
        public string GetPublicViewComponentName()
        {
            // Name of the view component rendered on the payment-info step, which is shown because
            // SkipPaymentInfo is false.
            return "PaymentVivaWallet";
        }

        /// <summary>
        /// Lets the customer retry the redirect only for a still-Pending order at least one minute
        /// old. An order created 30 seconds ago gives false, and one created 2 minutes ago gives
        /// true.
        /// </summary>
        public bool CanRePostProcessPayment(Order order)
        {
            // A null order is a caller error and throws rather than returning false.
            if (order == null)
                throw new ArgumentNullException("order");

            if (order.PaymentStatus != PaymentStatus.Pending)
                return false;

            // The one-minute wait uses UTC on both sides, matching CreatedOnUtc.
            if ((DateTime.UtcNow - order.CreatedOnUtc).TotalMinutes < 1)
                return false;

            return true;
        }

        /// <summary>
        /// Capture is refused by Capture, so the store must not offer it.
        /// </summary>
        public bool SupportCapture => false;
        public bool SupportPartiallyRefund => false;
        /// <summary>
        /// Gets a value indicating whether refund is supported
        /// </summary>
        public bool SupportRefund => true;
        public bool SupportVoid => false;
        /// <summary>
        /// Manual means the store itself creates each later cycle and calls ProcessRecurringPayment
        /// to charge it.
        /// </summary>
        public RecurringPaymentType RecurringPaymentType => RecurringPaymentType.Manual;
        /// <summary>
        /// Redirection makes the store call PostProcessPayment after the order is placed, which is
        /// where the customer leaves for the gateway.
        /// </summary>
        public PaymentMethodType PaymentMethodType => PaymentMethodType.Redirection;
        public bool SkipPaymentInfo => false;
        /// <summary>
        /// Text comes from the locale resource that Install adds in English and Greek.
        /// </summary>
        public string PaymentMethodDescription => _localizationService.GetResource("Plugins.Payments.VivaWallet.Fields.PaymentMethodDescription");

        public Type GetControllerType()
        {
            // Controller that serves the admin configure page and the error route used in
            // redirects.
            return typeof(PaymentVivaWalletController);
        }
        #endregion Public Properties

        #region Install / Uninstall

        /// <summary>
        /// Saves default settings, registers locale strings, then runs the base install.
        /// MaxInstallments 0 disables installments through the check in PostProcessPayment.
        /// </summary>
        public override void Install()
        {
            var settings = new VivaWalletPaymentSettings
            {
                TransactMode = TransactMode.Pending,
                ActivationCode = "0000-0000-0000",
                MaxInstallments = 0,
                FreeInstallmentsAfter = 0,

                InterestRate = 0
            };

            // Persists the defaults so the injected VivaWalletPaymentSettings has values before
            // the first configuration.
            _settingService.SaveSetting(settings);

            // Calls without a culture add the English text; the later calls with "el-GR" add the
            // Greek text for the same keys.
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentMethodDescription", "Pay With Credit / Debit Card");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee", "Extra fee");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee.Hint", "Enter additional fee to charge your customers.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode", "After checkout mark payment as");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode.Hint", "Specify transaction mode.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType", "Default Payment Card");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType.Hint", "Specify Payment Card.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID", "MerchantID");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID.Hint", "Unique Number That is Given to You From the Bank");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName", "Shop Code");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName.Hint", "This is the Code of your Sales point (You have created on vivawallet)");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd", "API Key");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd.Hint", "API Key you can found in Settings-Api Settings on vivawallet settings page");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.RedirectionTip", "You will be redirect to Viva Wallet Payment Server to complete the payment.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.BankURL", "Redirect URL");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.SharedSecret", "Shared Secret");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode", "Activation Code");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode.Hint", "Please enter the activation code , if you dont have please mail to us or call +302100000000/+306900000000");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter", "Installments after");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter.Hint", "After this amount the installments will be available.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments", "Max Installments(Only in Greece)");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments.Hint", "How many is the max installments (36 is the maximum) , set 0 to disabled. Available only in greece.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate", "Interest rate");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate.Hint", "Enter the interest rate if the installments carry interest, or 0 to keep them always interest-free.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InterestInfo", "You can select {0} installments from here : ");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InstallmentsInfo", "You can also select installments in the VivaWallet page");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.RecurringInfo", "Recurring Payment Info");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ConfigureInfo", "You must provide some information in vivawallet.com , see below all the required fields");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ErrorMessage", @"<h2>Unfortunately, your order could not be completed by the bank.</h2><br /><br /><b>This may be due to the card details you entered.</b><br /><b>Wait a minute and try again by clicking on the details of your order and choosing a refund again.</b>");



            //Greek
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentMethodDescription", "Πληρωμή με πιστωτική ή χρεωστική κάρτα", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee", "Πρόσθετο τελος","el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee.Hint", "Enter additional fee to charge your customers.", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode", "After checkout mark payment as", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode.Hint", "Specify transaction mode.","el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType", "Default Payment Card", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType.Hint", "Specify Payment Card.", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID", "MerchantID", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID.Hint", "Unique Number That is Given to You From the Bank", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName", "ShopName", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName.Hint", "Unique Name For Your Shop", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd", "API Key", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd.Hint", "Το Api Key θα το βρείτε στις ΡΥΘΜΙΣΕΙΣ-ΠΡΟΣΒΑΣΗ API ", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.RedirectionTip", "Τώρα θα σας μεταφέρουμε στον VivaWallet για να ολοκληρώσετε την συναλλαγή σας.Συμπληρώστε τα στοιχεία της πιστωτικής σας κάρτας , μετά το επόμενο βήμα.Η συναλλαγή αυτή θα γίνει μέσω ασφαλούς διασύνδεσης SSL και δεν διατρέχετε κανέναν κίνδυνο , γιατί η συμπλήρωση των στοιχείων της πιστωτικής σας κάρτας δεν γίνετε στον δικό μας server αλλά απ\u0092 ευθείας στον Server της τράπεζας.", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.BankURL", "Redirect URL", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode", "Κωδικός Ενεργοποίησης", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode.Hint", "Παρακαλώ εισάγετε τον κωδικός ενεργοποίησης για να λειτουργήσει η υπηρεσία/n Αν δεν διαθέτετε κωδικό καλέστε 2100000000/6900000000", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter", "Δόσεις μετά από", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter.Hint", "Μετά απο ποιό ποσό οι δόσεις θα είναι διαθέσιμες.", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments", "Μεγ.Δόσεις", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments.Hint", "Πόσες είναι οι μέγιστες δόσεις , ή βάλτε 0 για απενεργοποίηση των δόσεων", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate", "Ετιτόκιο", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate.Hint", "Εισάγετε το ετιτόκιο αν οι δοσεις είναι με τόκο , ή βάλτε 0 για να είναι πάντα άτοκες", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InterestInfo", "Μπορείτε να ορίσετε τις {0} δόσεις απο εδώ : ", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InstallmentsInfo", "Μπορείτε επίσης να επιλέξετε τις δόσεις που επιθυμήτε στην σελίδα της VivaWallet", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.RecurringInfo", "Έχετε αγοράσει ένα προϊόν / Υπηρεσία που έχει μια συγκεκριμένη χρονική περίοδο ( Με ημερομηνία λήξης )"
                +@", μπορείτε στην σελίδα όπου καταχωρείτε τα στοιχεία της πιστωτικής σας κάρτας να αποδεχτείτε τις επαναλαμβανόμενες πληρωμές (όπως φαίνεται στην παραπάνω φωτογραφία ), έτσι δεν θα ανησυχείτε για την λήξη της υπηρεσίας / προϊόντος που αγοράσατε. Θα σας ειδοποιούμε κάθε φορά που θα χρεώνουμε την κάρτα σας μια εβδομάδα πιο πριν."
                +@"<p><b>Δεν διατρέχετε κανέναν κίνδυνο για τον λόγο ότι τα στοιχεία την επαναλαμβανόμενης πληρωμής μαζί με τα στοιχεία της κάρτας σας αποθηκεύονται στον server της τράπεζας , επίσης έχετε την δυνατότητα να ακυρώσετε τις αυτοματοποιημένες πληρωμές από το ιστορικό των αγορών σας απλά με ένα κλικ</b></p> ", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ConfigureInfo", "Για να ρυθμίσετε σωστά αυτόν τον τρόπο πληρωμής θα πρέπει πρώτα να κάνετε τις απαραίτητες ρυθμίσεις στο vivawallet.com", "el-GR");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ErrorMessage", @"<h2>Δυστυχώς η παραγγελία σας δεν μπόρεσε να ολοκληρωθεί από την πλευρά της τράπεζας.</h2><br /><br /><b>Αυτό μπορεί να οφείλετε από τα στοιχεία της κάρτας που καταχωρίσατε.</b><br /><b>Περιμένετε ένα λεπτό και προσπαθήστε ξανά κάνοντας κλικ στις λεπτομέρειες της παραγγελίας σας και επιλέγοντας ξανά πληρωμή.</b>", "el-GR"); 
            // Runs the base plugin install after settings and resources are in place.
            base.Install();
        }

        /// <summary>
        /// Removes the plugin's locale strings, then runs the base uninstall.
        /// </summary>
        public override void Uninstall()
        {
            // Each delete removes the key for every language, so one call clears both the English
            // and the el-GR text.
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentMethodDescription");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.AdditionalFee.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.TransactMode.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.PaymentType.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MerchantID.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ShopName.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ConfirmationPwd.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.RedirectionTip");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.BankURL");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.SharedSecret");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.SharedSecret.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.ActivationCode.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.FreeInstallmentsAfter.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.MaxInstallments.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Fields.InterestRate.Hint");
           
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InterestInfo");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Info.InstallmentsInfo");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Info.RecurringInfo");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ConfigureInfo");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.VivaWallet.Info.ErrorMessage");
            base.Uninstall();
        }

        #endregion Install/Uninstall
    }

    /// <summary>
    /// Body of the api/orders request in PostProcessPayment. Property names are sent as written, so
    /// renaming one, or changing its case as in maxInstallments or email, changes what the gateway
    /// receives.
    /// </summary>
    public class OrderOptions
    {
        /// <summary>
        /// Order total in cents.
        /// </summary>
        public long Amount { get; set; }
        public string SourceCode { get; set; }
        /// <summary>
        /// Store order id as text, the merchant's reference for this payment.
        /// </summary>
        public string MerchantTrns { get; set; }

        /// <summary>
        /// Stays 0 unless the installment rule in PostProcessPayment sets it.
        /// </summary>
        public int maxInstallments { get; set; }

        public string email { get; set; }

        /// <summary>
        /// True only when exactly one recurring payment starts from this order.
        /// </summary>
        public bool AllowRecurring { get; set; }

        /// <summary>
        /// Culture name of the working language, such as "el-GR".
        /// </summary>
        public string requestLang { get; set; }

        public string  FullName { get; set; }

        public string Phone { get; set; }
        /// <summary>
        /// Created in the constructor so callers can add tags without a null check.
        /// </summary>
        public List<String> Tags { get; set; }

        public OrderOptions()
        {
            Tags = new List<string>();
        }

    }

    /// <summary>
    /// Body of the refund DELETE request built in Refund.
    /// </summary>
    public class CancelTrans
    {
        /// <summary>
        /// Amount to send back, in cents.
        /// </summary>
        public long Amount { get; set; }
        public string ActionUser { get; set; }

    }
}
