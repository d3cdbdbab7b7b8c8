using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the deduction payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventDeductionLineValidation
    {
        /// <summary>
        /// Checks that the deduction payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateDeductionPayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // All of the entity and id handling is left to the generic helper; only the category
            // type parameter distinguishes this rule from the other line rules.
            return EntityValidation.EntityIdExistsValidate<ISAPIDeductionPayrollCategory>(businessObject, args);
        }
    }
}
