/*
 * A wages group payroll category whose GroupCalculatorKey holds a text key; the two constants
 * given here are key values for gross and federal wages.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A wages group payroll category of the company file.
    /// </summary>
    public class WagesGroupPayrollCategory : PayrollCategory, ISAPIWagesGroupPayrollCategory
    {
        public ISAPIWagesGroupPayrollCategory Clone()
        {
            return CloneAs<ISAPIWagesGroupPayrollCategory>();
        }

        public const string GrossWagesCalcKey = "GrossWages";

        public const string FederalWagesCalcKey = "FederalWages";

        public string GroupCalculatorKey { get; set; }
    }
}
