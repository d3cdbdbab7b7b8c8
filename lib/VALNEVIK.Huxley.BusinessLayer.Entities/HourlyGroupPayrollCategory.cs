/*
 * A payroll category that adds a group calculator key to PayrollCategory and can copy itself as
 * its service interface.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A hourly group payroll category of the company file.
    /// </summary>
    public class HourlyGroupPayrollCategory : PayrollCategory, ISAPIHourlyGroupPayrollCategory
    {
        public ISAPIHourlyGroupPayrollCategory Clone()
        {
            // The copy comes from CloneAs in the base class, typed as the service interface.
            return CloneAs<ISAPIHourlyGroupPayrollCategory>();
        }

        public const string GrossHoursCalcKey = "GrossHours";

        public const string FederalHoursCalcKey = "FederalHours";

        public string GroupCalculatorKey { get; set; }
    }
}
