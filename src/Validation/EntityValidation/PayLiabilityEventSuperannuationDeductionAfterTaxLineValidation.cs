using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the after tax superannuation deduction payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventSuperannuationDeductionAfterTaxLineValidation
    {
        /// <summary>
        /// Checks that the after tax superannuation deduction payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateSuperannuationDeductionAfterTaxPayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // The generic helper decides which id on the business object is checked; this rule
            // only fixes the category type to the after-tax superannuation deduction.
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(businessObject, args);
        }
    }
}
