// Stand-in for the shop platform's web framework (Nop.Web.Framework): the members the plug-in and the
// stand-in host call.
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Nop.Services.Localization;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace Nop.Web.Framework
{
    public static class AreaNames
    {
        public const string Admin = "Admin";
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// A list of the enum's values, by name, with the given value selected.
        /// </summary>
        public static SelectList ToSelectList<TEnum>(this TEnum enumObj) where TEnum : struct, Enum
        {
            var values = Enum.GetValues<TEnum>().Select(v => new { Id = Convert.ToInt32(v), Name = v.ToString() });
            return new SelectList(values, "Id", "Name", Convert.ToInt32(enumObj));
        }
    }
}

namespace Nop.Web.Framework.Controllers
{
    public abstract class BasePaymentController : Controller
    {
    }
}

namespace Nop.Web.Framework.Components
{
    public abstract class NopViewComponent : ViewComponent
    {
    }
}

namespace Nop.Web.Framework.Models
{
    public class BaseNopModel
    {
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NopResourceDisplayNameAttribute : Attribute
    {
        public NopResourceDisplayNameAttribute(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }
    }

    /// <summary>
    /// Gives a property marked with NopResourceDisplayName the working language's text of its key.
    /// </summary>
    public class NopResourceDisplayNameProvider : IDisplayMetadataProvider
    {
        private readonly ILocalizationService _localizationService;

        public NopResourceDisplayNameProvider(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        public void CreateDisplayMetadata(DisplayMetadataProviderContext context)
        {
            var attribute = context.Attributes.OfType<NopResourceDisplayNameAttribute>().FirstOrDefault();
            if (attribute != null)
                context.DisplayMetadata.DisplayName = () => _localizationService.GetResource(attribute.ResourceKey);
        }
    }
}

namespace Nop.Web.Framework.Mvc.Filters
{
    /// <summary>
    /// No sign-in service here: a plain marker.
    /// </summary>
    public class AuthorizeAdminAttribute : Attribute
    {
    }
}

namespace Nop.Web.Framework.Mvc.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);

        int Priority { get; }
    }
}
