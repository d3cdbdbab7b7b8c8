using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for the lines of a pay superannuation event.
    /// </summary>
    public static class PaySuperannuationEventLineValidation
    {
        /// <summary>
        /// This method validates that the employee payment event referenced by the line exists.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateEmployeePaymentEventExists(object businessObject, BusinessRuleArgs args)
        {
            // The generic helper decides which id on the line is checked against the employee
            // payment event repository.
            return EntityValidation.EntityIdExistsValidate<ISAPIEmployeePaymentEvent>(businessObject, args);
        }

        public static bool ValidateEmployeePaymentEventLineType(object businessObject, BusinessRuleArgs args)
        {
            // Every line passes this rule; the line type is not checked.
            return true;
        }

        /// <summary>
        /// This method validates that the superannuation fund referenced by the line exists.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateSuperannuationFundExists(object businessObject, BusinessRuleArgs args)
        {
            // Only existence of the fund in the repository is checked, not its kind or status.
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationFund>(businessObject, args);
        }
    }
}
