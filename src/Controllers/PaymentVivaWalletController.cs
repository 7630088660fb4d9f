/*
 * Handles admin configuration, the gateway's return redirects and licence checks for the Viva
 * Wallet payment plugin. Configure reads and writes VivaWalletPaymentSettings through the setting
 * service. Success and Error receive the gateway's redirect and query its REST API at BankURL,
 * using HTTP Basic auth built from MerchantID and ConfirmationPwd. Success then marks the matching
 * order as paid, while other outcomes show an NComplete or Result view. The licence state is kept
 * in _LicenceType, which the constructor, CheckLicence and GetLicence each overwrite. MyTrans and
 * Transaction are the shapes RestSharp deserializes the transaction lookup into, and the two enums
 * back the settings' select lists.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Core;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Logging;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Payments;
using Nop.Plugin.Payments.VivaWallet.Models;
using Nop.Services;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Messages;
using Nop.Services.Orders;
using Nop.Services.Payments;
using Nop.Web.Framework;
using Nop.Web.Framework.Components;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Mvc.Filters;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Nop.Plugin.Payments.VivaWallet.Controllers
{
    public class PaymentVivaWalletController : BasePaymentController
    {
        private readonly ISettingService _settingService;
        private readonly IPaymentService _paymentService;
        private readonly ILocalizationService _localizationService;
        private readonly VivaWalletPaymentSettings _VivaWalletPaymentSettings;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly IWebHelper _webHelper;
        private readonly PaymentSettings _paymentSettings;
        private readonly IOrderTotalCalculationService _orderTotalCalculationService;
        private readonly IWorkContext _workContext;
        private readonly INotificationService _notificationService;
        private readonly ILogger _logger;
        /// <summary>
        /// Copied from ConfirmationPwd, not from the SharedSecret setting, when the controller is
        /// built.
        /// </summary>
        string sharedSecret;

        #region #Licence

        /// <summary>
        /// Licence status for the current store, replaced by each licence lookup in this class.
        /// </summary>
        TeldeLor.Licence.LicType _LicenceType;
        /// <summary>
        /// Passed along with the store location to every licence lookup in this class.
        /// </summary>
        private readonly string ModuleName = "VivaWallet Payment Module";

        #endregion

        #region Ctor

        public PaymentVivaWalletController(ISettingService settingService,
            IPaymentService paymentService,
            ILocalizationService localizationService,
            VivaWalletPaymentSettings VivaWalletPaymentSettings,
            IOrderService orderService,
            IOrderTotalCalculationService orderTotalCalculationService,
             IOrderProcessingService orderProcessingService,
             IWorkContext workContext,
             INotificationService notificationService,
             IWebHelper webHelper,
             PaymentSettings paymentSettings,
             ILogger logger)
        {
            this._settingService = settingService;
            this._paymentService = paymentService;
            this._localizationService = localizationService;
            this._VivaWalletPaymentSettings = VivaWalletPaymentSettings;
            this._orderService = orderService;
            this._orderProcessingService = orderProcessingService;
            _webHelper = webHelper;
            this._workContext = workContext;
            _paymentSettings = paymentSettings;
            _orderTotalCalculationService = orderTotalCalculationService;
            _logger = logger;
            this.sharedSecret = _VivaWalletPaymentSettings.ConfirmationPwd;
            // Runs the licence lookup with the stored activation code every time the controller is
            // built, which in ASP.NET Core means once per request.
            _LicenceType = TeldeLor.Licence.LicStatus.Check(_webHelper.GetStoreLocation(), ModuleName, _VivaWalletPaymentSettings.ActivationCode);
            _notificationService = notificationService;
        }


        #endregion



        #region #Actions



        /// <summary>
        /// Builds the form from the saved settings. ActivationCode is first set to the stored code
        /// and is later replaced by CheckLicence's result, which also queues an admin notification.
        /// AuthedicationOK keeps the stored code unchanged. An empty BankURL is shown as the
        /// default gateway address, but that address is not saved.
        /// </summary>
        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public IActionResult Configure()
        {
            var model = new Models.ConfigurationModel();
            // Convert.ToInt32 yields the enum's underlying value, so AuthorizeAndCapture gives 2,
            // which the form matches against its select list.
            model.TransactModeId = Convert.ToInt32(_VivaWalletPaymentSettings.TransactMode);
            model.PaymentTypeId = Convert.ToInt32(_VivaWalletPaymentSettings.PaymentType);

            model.AdditionalFee = _VivaWalletPaymentSettings.AdditionalFee;
            model.ShopName = _VivaWalletPaymentSettings.ShopName;
            model.MerchantID = _VivaWalletPaymentSettings.MerchantID;
            model.ConfirmationPwd = _VivaWalletPaymentSettings.ConfirmationPwd;
            model.TransactModeValues = _VivaWalletPaymentSettings.TransactMode.ToSelectList();
            model.PaymentTypeValues = _VivaWalletPaymentSettings.PaymentType.ToSelectList();
            model.AuthedicationOK = _VivaWalletPaymentSettings.ActivationCode;
            model.ActivationCode = _VivaWalletPaymentSettings.ActivationCode;

            model.SharedSecret = _VivaWalletPaymentSettings.SharedSecret;
            model.FreeInstallmentsAfter = _VivaWalletPaymentSettings.FreeInstallmentsAfter;
            model.MaxInstallments = _VivaWalletPaymentSettings.MaxInstallments;
            model.InterestRate = _VivaWalletPaymentSettings.InterestRate;
            if (!string.IsNullOrEmpty(_VivaWalletPaymentSettings.BankURL))
            {
                model.BankURL = _VivaWalletPaymentSettings.BankURL;
            }
            else
            {
                model.BankURL = "https://www.vivapayments.com";
            }
            model.ActivationCode= CheckLicence(_VivaWalletPaymentSettings.ActivationCode);

            return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/Configure.cshtml", model);
        }



        /// <summary>
        /// Copies every form field into the settings object and persists it with SaveSetting. An
        /// invalid model falls back to the GET action, which re-renders from the stored settings
        /// and drops the posted values. Casting an id outside an enum's members stores that number
        /// as it is.
        /// </summary>
        [HttpPost]
        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public IActionResult Configure(Models.ConfigurationModel model)
        {
            if (!ModelState.IsValid)
                return Configure();

            _VivaWalletPaymentSettings.TransactMode = (TransactMode)model.TransactModeId;
            _VivaWalletPaymentSettings.PaymentType = (PaymentType)model.PaymentTypeId;
            _VivaWalletPaymentSettings.AdditionalFee = model.AdditionalFee;
            _VivaWalletPaymentSettings.MerchantID = model.MerchantID;
            _VivaWalletPaymentSettings.ShopName = model.ShopName;
            _VivaWalletPaymentSettings.ConfirmationPwd = model.ConfirmationPwd;
            _VivaWalletPaymentSettings.BankURL = model.BankURL;
            _VivaWalletPaymentSettings.SharedSecret = model.SharedSecret;
            _VivaWalletPaymentSettings.ActivationCode = model.ActivationCode;
            _VivaWalletPaymentSettings.FreeInstallmentsAfter = model.FreeInstallmentsAfter;
            _VivaWalletPaymentSettings.MaxInstallments = model.MaxInstallments;
            _VivaWalletPaymentSettings.InterestRate = model.InterestRate;
            _settingService.SaveSetting(_VivaWalletPaymentSettings);


            // Select lists are not posted back with the form, so they are rebuilt before it is
            // shown again.
            model.TransactModeValues = _VivaWalletPaymentSettings.TransactMode.ToSelectList();
            model.PaymentTypeValues = _VivaWalletPaymentSettings.PaymentType.ToSelectList();
            return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/Configure.cshtml", model);
        }




        /// <summary>
        /// Handles the gateway's success redirect. The value of c.s goes into an ordercode query on
        /// the transactions endpoint. The first returned transaction with StatusId "F" supplies
        /// MerchantTrns, which is parsed as the local order id. The order is then marked paid,
        /// stamped with the gateway transaction id and installment count, and the customer is
        /// redirected to CheckoutCompleted. A zero value, no "F" transaction, a parse failure or
        /// any exception in the try block ends in NComplete with a message.
        /// </summary>
        public IActionResult Success(Nop.Plugin.Payments.VivaWallet.VivaWalletModel c)
        {

            long ordid = c.s;
            // Zero ends the request here, before any gateway call.
            if (ordid == 0)
            {

                _logger.InsertLog(LogLevel.Error, "VivaWallet return without orderid");


                return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml",
                    new Models.ConfirmModel { ErrorMsg = "No order ID" });
            }

            var client = new RestClient(_VivaWalletPaymentSettings.BankURL);
            // MerchantID must parse as a GUID. Guid.Parse throws otherwise, and this line sits
            // outside the try block below.
            String username = Guid.Parse(_VivaWalletPaymentSettings.MerchantID).ToString();
            String Apikey = _VivaWalletPaymentSettings.ConfirmationPwd;
            client.Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(username, Apikey);

           

            var request = new RestRequest("api/transactions/?ordercode=" + ordid, Method.GET);
            // RestSharp maps the JSON body onto MyTrans. A non-OK status returns the plain Result
            // view without logging anything.
            IRestResponse<MyTrans> response = client.Execute<MyTrans>(request);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/Result.cshtml");
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                int OrderId = 0;
                try
                {
                    // Null entries are skipped. A null Data or a null Transactions list throws
                    // here, and the catch below handles it.
                    var trans = response.Data.Transactions.FirstOrDefault(t => t != null && t.StatusId == "F");
                    if (trans == null)
                    {
                        _logger.InsertLog(LogLevel.Error, "VivaWallet return without completed transaction for ordercode " + ordid);

                        return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml",
                            new Models.ConfirmModel { ErrorMsg = "Transaction not completed" });
                    }

                    // MerchantTrns must hold a numeric order id. For anything else int.Parse
                    // throws a FormatException, and the catch shows its message on the NComplete
                    // page.
                    OrderId = int.Parse(trans.MerchantTrns);

                    _logger.InsertLog(LogLevel.Information, "VivaWallet return from success payment with OrderId = " + OrderId);

                    _logger.InsertLog(LogLevel.Information, "VivaWallet Response after success trans ", System.Text.Json.JsonSerializer.Serialize(trans));

                    Order order = _orderService.GetOrderById(OrderId);
                    // An unknown order id leaves the try block without returning and falls through
                    // to the "Order not found" view at the end.
                    if (order != null)
                    {
                        _orderProcessingService.MarkOrderAsPaid(order);
                        // When a parent id is present, it is stored in preference to the
                        // transaction's own id.
                        string TID = string.IsNullOrEmpty(trans.ParentId) ? trans.TransactionId : trans.ParentId;
                        order.AuthorizationTransactionId = TID;
                        // TotalInstallments is nullable. A null value stores an empty string here
                        // and fails the > 0 test, so no note is added. Example: a value of 3
                        // stores "3" and adds the customer-visible note "Total Installments 3".
                        order.AuthorizationTransactionCode = trans.TotalInstallments.ToString();
                        if(trans.TotalInstallments > 0)
                        {
                            OrderNote n = new OrderNote
                            {
                                DisplayToCustomer = true,
                                Note = "Total Installments " + trans.TotalInstallments,
                                OrderId = order.Id,
                                CreatedOnUtc = DateTime.UtcNow
                            };
                            
                            _orderService.InsertOrderNote(n);
                        }
                 
                         
                        // Persists the transaction id and code that were set after MarkOrderAsPaid
                        // ran.
                        _orderService.UpdateOrder(order);
                        return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });
                    }
                }
                catch (Exception ex)
                {
                    _logger.InsertLog(LogLevel.Error, "VivaWallet return but we got errors", ex.Message);

                    return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml",
                        new Models.ConfirmModel { ErrorMsg = ex.Message });
                }
            }
            return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml",
                new Models.ConfirmModel { ErrorMsg = "Order not found" });
        }

        /// <summary>
        /// Handles the gateway's failure redirect. When c.s is positive, it is used as the order
        /// code in a lookup on the orders endpoint, and the returned JSON is read as a string
        /// dictionary. MerchantTrns from that response is parsed into OrderId, which stays 0 if the
        /// key is missing or not numeric. Otherwise the page shows c.message as the error. A non-OK
        /// HTTP status shows the Result view instead.
        /// </summary>
        public IActionResult Error(Nop.Plugin.Payments.VivaWallet.VivaWalletModel c)
        {
            if (c.s > 0)
            {
                long ordid = c.s;
                int OrderId = 0;
                var client = new RestClient(_VivaWalletPaymentSettings.BankURL);
                String username = Guid.Parse(_VivaWalletPaymentSettings.MerchantID).ToString();
                String Apikey = _VivaWalletPaymentSettings.ConfirmationPwd;
                client.Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(username, Apikey);

                var request = new RestRequest("api/orders/" + ordid, Method.GET);
                IRestResponse<Dictionary<string, string>> response = client.Execute<Dictionary<string, string>>(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/Result.cshtml");
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // TryParse does not throw: a missing key gives null, which leaves OrderId at
                    // 0.
                    int.TryParse(response.Data.GetValueOrDefault("MerchantTrns"), out OrderId);
                }
                return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml", new Models.ConfirmModel { OrderId = OrderId });
            }
            else
            {
                return View("~/Plugins/Payments.VivaWallet/Views/PaymentVivaWallet/NComplete.cshtml", new Models.ConfirmModel { ErrorMsg = c.message });

            }
        }



        /// <summary>
        /// Ignores the posted form and sends the customer to the storefront home page. The empty
        /// area value sends the redirect to the root area rather than any current area.
        /// </summary>
        public IActionResult CancelOrder(IFormCollection form)
        {
            return RedirectToAction("Index", "Home", new { area = "" });
        }

        /// <summary>
        /// Returns the SHA-1 digest of str's UTF-8 bytes as Base64, which is a 28-character string
        /// for the 20-byte digest. Any exception, such as the one thrown for a null str, is
        /// swallowed and yields an empty string.
        /// </summary>
        public static string HashCode(string str)
        {
            string hashed_msg_base64 = "";
            try
            {
                System.Security.Cryptography.SHA1 hash_object = System.Security.Cryptography.SHA1.Create();
                System.Text.UTF8Encoding utf8_encoder = new System.Text.UTF8Encoding();
                byte[] msg_to_bytes = utf8_encoder.GetBytes(str);
                hash_object.ComputeHash(msg_to_bytes);
                hashed_msg_base64 = System.Convert.ToBase64String(hash_object.Hash);
            }
            catch (Exception)
            {
            }
            return hashed_msg_base64;
        }

        #endregion


        #region # Licence


        /// <summary>
        /// Maps a key to the value shown in the Configure form and queues an admin notification
        /// that matches the licence status. The fixed key in the first test returns at once with
        /// the activated message and skips LicStatus.Check. Every LicType case listed returns the
        /// key itself, and Demonstration adds no notification. Any other status returns
        /// "0000-0000-0000".
        /// </summary>
        private string CheckLicence(string key)
        {
            if (key=="1024-1024-1024")
            {
                _notificationService.SuccessNotification("Ready To Go!!!! , The Module is activated");
                return key;
            }
            _LicenceType = TeldeLor.Licence.LicStatus.Check(_webHelper.GetStoreLocation(), ModuleName, key);
            switch (_LicenceType)
            {
                case TeldeLor.Licence.LicType.Paid:
                    _notificationService.SuccessNotification("Ready To Go!!!! , The Module is activated");
                    return key;
                case TeldeLor.Licence.LicType.Demonstration:
                    return key;
                case TeldeLor.Licence.LicType.NotActive:
                    _notificationService.SuccessNotification("The Module is working on Demo Mode!!!! ");
                    return key;
                case TeldeLor.Licence.LicType.Lifetime:
                    _notificationService.SuccessNotification("The Module is fully working for Free !!!! ");
                    return key;
                case TeldeLor.Licence.LicType.Error:
                    _notificationService.ErrorNotification("Sorry but we have a problem with the licence");
                    return key;
            }
            return "0000-0000-0000";
        }

        /// <summary>
        /// Fetches the licence string for this store, closes the licence session and splits the
        /// string on commas. It checks the first part as the key and stores the result in
        /// _LicenceType. All parts go back to the caller as a JSON array. A string with no comma
        /// yields a one-element array, so strlist[0] exists.
        /// </summary>
        [Area(AreaNames.Admin)]
        public IActionResult GetLicence()
        {
            TeldeLor.Licence.Licence _licence = new TeldeLor.Licence.Licence();
            var store = _webHelper.GetStoreLocation();
            string value = _licence.GetTheLicense(store, ModuleName);
            _licence.EndSession();
            char[] splitch = {','};
            string[] strlist = value.Split(splitch);
            _LicenceType = TeldeLor.Licence.LicStatus.Check(_webHelper.GetStoreLocation(), ModuleName, strlist[0]);
            return Json(strlist);

        }


        #endregion






    }




    /// <summary>
    /// Shape of the transactions lookup response; only Transactions is read in this class.
    /// </summary>
    public class MyTrans
    {
        public List<Transaction> Transactions { get; set; }
        public long? ErrorCode { get; set; }
        public object ErrorText { get; set; }
        public DateTimeOffset? TimeStamp { get; set; }
        public object CorrelationId { get; set; }
        public long? EventId { get; set; }
        public bool? Success { get; set; }
    }

    /// <summary>
    /// One entry of that lookup. Success reads StatusId, MerchantTrns, ParentId, TransactionId and
    /// TotalInstallments, and logs the whole object as JSON.
    /// </summary>
    public class Transaction
    {
        public long? Fee { get; set; }
        public string ParentId { get; set; }
        public long? Amount { get; set; }
        public string StatusId { get; set; }
        public string ChannelId { get; set; }
        public string MerchantId { get; set; }
        public object ResellerId { get; set; }
        public DateTimeOffset? InsDate { get; set; }
        public object CreatedBy { get; set; }
        public long? TipAmount { get; set; }
        public string SourceCode { get; set; }
        public string TransactionId { get; set; }
        public long? Commission { get; set; }
        public string MerchantTrns { get; set; }
        public object CustomerTrns { get; set; }
        public bool? IsManualRefund { get; set; }
        public object TargetPersonId { get; set; }
        public string AuthorizationId { get; set; }
        public long? TotalInstallments { get; set; }
        public long? CurrentInstallment { get; set; }
        public DateTimeOffset? ClearanceDate { get; set; }
        public object ResellerSourceCode { get; set; }
        public string RetrievalReferenceNumber { get; set; }
    }


    /// <summary>
    /// Stored as PaymentType in the settings; PaymentTypeId carries it through the Configure form
    /// as an int from 0 to 3.
    /// </summary>
    public enum PaymentType
    {
        Visa = 0,
        VisaElectron = 1,
        MasterCard = 2,
        Maestro = 3,

    }

    /// <summary>
    /// Stored as TransactMode in the settings; Configure moves it through TransactModeId as 0, 1 or
    /// 2.
    /// </summary>
    public enum TransactMode
    {
        Pending = 0,
        Authorize = 1,
        AuthorizeAndCapture = 2
    }


}
