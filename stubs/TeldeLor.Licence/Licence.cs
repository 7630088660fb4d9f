// Stand-in for the maker's licence client and its licence server, which can't be had here.
// It always refuses: no key activates the module.
namespace TeldeLor.Licence
{
    public enum LicType
    {
        Paid,
        Demonstration,
        NotActive,
        Lifetime,
        Error,
        Expired
    }

    public static class LicStatus
    {
        /// <summary>
        /// Answers NotActive for any store, module and key.
        /// </summary>
        public static LicType Check(string storeLocation, string moduleName, string key)
        {
            return LicType.NotActive;
        }
    }

    public class Licence
    {
        /// <summary>
        /// Answers the code of no licence.
        /// </summary>
        public string GetTheLicense(string storeLocation, string moduleName)
        {
            return "0000-0000-0000";
        }

        public void EndSession()
        {
        }
    }
}
