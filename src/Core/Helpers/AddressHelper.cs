/*
 * Treats a null or empty country, or "Australia" in any letter case, as Australia.
 */
namespace VALNEVIK.Huxley.Services.Core.Helpers
{
    public class AddressHelper
    {
        public static bool IsAustralia(string country)
        {
            return string.IsNullOrEmpty(country) || country.Equals("Australia", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
