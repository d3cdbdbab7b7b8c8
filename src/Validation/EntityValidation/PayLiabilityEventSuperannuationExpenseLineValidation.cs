using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the superannuation expense payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventSuperannuationExpenseLineValidation
    {
        /// <summary>
        /// Checks that the superannuation expense payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateSuperannuationExpensePayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // The superannuation expense category type is the only difference from the other pay
            // liability line rules.
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationExpensePayrollCategory>(businessObject, args);
        }
    }
}
