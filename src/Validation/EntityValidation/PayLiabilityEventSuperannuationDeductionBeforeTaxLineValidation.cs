using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the before tax superannuation deduction payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventSuperannuationDeductionBeforeTaxLineValidation
    {
        /// <summary>
        /// Checks that the before tax superannuation deduction payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateSuperannuationDeductionBeforeTaxPayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // Same pattern as the after-tax rule, with the before-tax superannuation deduction
            // category type selecting the repository.
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(businessObject, args);
        }
    }
}
