// Part of the stand-in host (see Program.cs): the admin plugins page the platform would offer.
using Microsoft.AspNetCore.Mvc;
using Nop.Services.Payments;

namespace Nop.Web.Controllers
{
    /// <summary>
    /// The admin plugins page: the plug-in by its friendly name, its Configure link, Install and Uninstall.
    /// </summary>
    [Route("Admin/Plugin/{action=List}")]
    public class PluginController : Controller
    {
        private readonly PluginDescriptor _descriptor;
        private readonly IPaymentMethod _paymentMethod;

        public PluginController(PluginDescriptor descriptor, IPaymentMethod paymentMethod)
        {
            _descriptor = descriptor;
            _paymentMethod = paymentMethod;
        }

        public IActionResult List()
        {
            ViewBag.ConfigurationPageUrl = _paymentMethod.GetConfigurationPageUrl();
            return View(_descriptor);
        }

        [HttpPost]
        public IActionResult Install()
        {
            _paymentMethod.Install();
            _descriptor.Installed = true;
            return RedirectToAction("List");
        }

        [HttpPost]
        public IActionResult Uninstall()
        {
            _paymentMethod.Uninstall();
            _descriptor.Installed = false;
            return RedirectToAction("List");
        }
    }
}
