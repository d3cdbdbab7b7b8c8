/*
 * Maps a compliance region to a fixed English .NET culture, chosen once in the constructor.
 * Regions without a case get the invariant culture.
 */
using System.Globalization;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// The culture of a company file's country: English as written there.
    /// </summary>
    public class CompanyFileCulture : ICompanyFileCulture
    {
        public CompanyFileCulture(ComplianceRegion region)
        {
            // Several enum names share one culture, so each group falls through to a single
            // assignment.
            switch (region)
            {
                case ComplianceRegion.AU:
                case ComplianceRegion.Australia:
                case ComplianceRegion.AUSTRALIA:
                case ComplianceRegion.AU_Specific:
                    // GetCultureInfo returns a cached, read-only culture.
                    CultureInfo = CultureInfo.GetCultureInfo("en-AU");
                    break;
                case ComplianceRegion.NZ:
                case ComplianceRegion.NewZealand:
                case ComplianceRegion.Nz:
                case ComplianceRegion.ComplianceRegionNewZealand:
                    CultureInfo = CultureInfo.GetCultureInfo("en-NZ");
                    break;
                case ComplianceRegion.UK:
                    CultureInfo = CultureInfo.GetCultureInfo("en-GB");
                    break;
                case ComplianceRegion.UnitedStates:
                case ComplianceRegion.USA:
                    CultureInfo = CultureInfo.GetCultureInfo("en-US");
                    break;
                // Any region not listed, including Undefined, which CompanyFile passes when it has
                // no profile, ends up invariant, so dates and numbers format culture-neutrally.
                default:
                    CultureInfo = CultureInfo.InvariantCulture;
                    break;
            }
        }

        public CultureInfo CultureInfo { get; }
    }
}
