using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class uses the base validation framework to check the expense payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventExpenseLineValidation
    {
        /// <summary>
        /// Checks that the expense payroll category referenced by the line exists, using EntityIdExistsValidate.
        /// </summary>
        public static bool ValidateExpensePayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // Identical in shape to the other line rules; the expense category type is the only
            // thing that selects which repository the id is checked against.
            return EntityValidation.EntityIdExistsValidate<ISAPIExpensePayrollCategory>(businessObject, args);
        }
    }
}
