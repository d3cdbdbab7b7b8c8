/*
 * Tells whether a text names a country by matching it, without regard to case, against the English
 * names and two- and three-letter codes of the regions that the runtime's specific cultures map
 * to. The set is built once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VALNEVIK.Huxley.Core.Utilities
{
    /// <summary>
    /// The countries the runtime's regions know: a country is named by its English name or its two- or
    /// three-letter code.
    /// </summary>
    public static class CountryResourceHelper
    {
        private static readonly Lazy<HashSet<string>> Names = new Lazy<HashSet<string>>(ReadNames);

        public static bool IsCountryValid(string country)
        {
            // Null or blank text is never a country. Surrounding spaces are trimmed, so " fr "
            // matches when a region's code is FR.
            return !string.IsNullOrWhiteSpace(country) && Names.Value.Contains(country.Trim());
        }

        private static HashSet<string> ReadNames()
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Each specific culture names a region, and the invariant culture is left out. Several
            // cultures can share one region; the set keeps each name only once.
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures).Where(c => c.LCID != CultureInfo.InvariantCulture.LCID))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    // A culture whose name RegionInfo rejects is skipped, and the build carries
                    // on.
                    continue;
                }
                names.Add(region.TwoLetterISORegionName);
                names.Add(region.ThreeLetterISORegionName);
                names.Add(region.EnglishName);
            }
            return names;
        }
    }
}
