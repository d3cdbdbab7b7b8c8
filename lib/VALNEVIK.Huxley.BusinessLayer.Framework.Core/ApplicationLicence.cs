/*
 * Holds the application's licence limits with defaults and writes them out as a single-line XML
 * element.
 */
using System;
using System.Xml.Linq;
using VALNEVIK.Huxley.API.Security.Licensing;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// The application's licence terms: an unactivated company file runs for TrialPeriodDays and up to
    /// TransactionCountThreshold journal transactions.
    /// </summary>
    public class ApplicationLicence : IApplicationLicence
    {
        /// <summary>
        /// Defaults to the version of the assembly that holds this class.
        /// </summary>
        public Version ProductVersion { get; set; } = typeof(ApplicationLicence).Assembly.GetName().Version;

        public int TrialPeriodDays { get; set; } = 30;

        public int TransactionCountThreshold { get; set; } = 1000;

        public int MaxConcurrentUsers { get; set; } = 1;

        public string ToXml()
        {
            // Writes one child element per property from its string value. DisableFormatting keeps
            // the output on one line with no indentation.
            return new XElement("ApplicationLicence",
                new XElement("ProductVersion", ProductVersion),
                new XElement("TrialPeriodDays", TrialPeriodDays),
                new XElement("TransactionCountThreshold", TransactionCountThreshold),
                new XElement("MaxConcurrentUsers", MaxConcurrentUsers)).ToString(SaveOptions.DisableFormatting);
        }
    }
}
