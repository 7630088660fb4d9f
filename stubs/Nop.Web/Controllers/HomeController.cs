using Microsoft.AspNetCore.Mvc;

namespace Nop.Web.Controllers
{
    /// <summary>
    /// The shop's home page.
    /// </summary>
    public class HomeController : Controller
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
