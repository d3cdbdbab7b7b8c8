using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Base validation for the payroll category of a pay liability event line.
    /// </summary>
    internal class PayLiabilityEventLineBaseValidation
    {
        /// <summary>
        /// Accepts any payroll category; this check always passes.
        /// </summary>
        /// <param name="businessObject">The pay liability event line being validated</param>
        /// <param name="args">The business rule arguments</param>
        /// <returns>Always true</returns>
        public static bool ValidatePayrollCategoryIdExists(object businessObject, BusinessRuleArgs args)
        {
            // This rule returns true for every line, so a line of the base kind never fails the
            // category existence check here.
            return true;
        }
    }
}
