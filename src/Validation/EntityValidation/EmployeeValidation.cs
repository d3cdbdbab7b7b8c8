using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Validation methods for Employee entity objects
    /// </summary>
    public static class EmployeeValidation
    {

        #region Named rule validation

        /// <summary>
        /// Validates the minimum amount of entries for PayAllocations if PaymentMethod is of
        /// type PayMethod.DepositIntoMultipleBankAccounts
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="Employee"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if the number of entries is sufficient.</returns>
        public static bool PayAllocationsMinCount(object businessObject, BusinessRuleArgs args)
        {
            IEmployee employee = (IEmployee)businessObject;         

            // Zero here means that there is no limitation on the entries amount
            int minAmount = 0;
            IRule rule = args.Rule;
            // Any parameter count other than exactly one leaves the default in place.
            if (rule.Parameters.Count() == 1)
            {
                // Only when a valid int value is hard-coded for the rule, the MinAmount int value gets re-assigned.
                int.TryParse(rule.Parameters.ElementAt(0).Value, out minAmount);
            }

            // Only check the min amount for pay allocations when the PaymentMethod is set to 
            // PayMethod.DepositIntoMultipleBankAccounts, otherwise no min amount validation
            if (employee.PaymentMethod == PayMethod.DepositIntoMultipleBankAccounts
                && employee.PayAllocations.Count < minAmount)
            {
                args.Result.Code = ValidationCodes.EmployeePayAllocationsMinCount;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the maximum amount of entries for PayAllocations.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="Employee"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if the number of entries is sufficient.</returns>
        public static bool PayAllocationsMaxCount(object businessObject, BusinessRuleArgs args)
        {
            IEmployee employee = (IEmployee)businessObject;

            // With no usable parameter the maximum stays 0. Any allocation at all then fails.
            int maxAmount = 0;
            IRule rule = args.Rule;
            if (rule.Parameters.Count() == 1)
            {
                // Only when a valid int value is hard-coded for the rule, the MaxAmount int value gets re-assigned.
                int.TryParse(rule.Parameters.ElementAt(0).Value, out maxAmount);
            }

            if (employee.PayAllocations.Count > maxAmount)
            {
                args.Result.Code = ValidationCodes.EmployeePayAllocationsMaxCount;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that the all PayAllocations of percentage type do not add up to more than the parameter
        /// specified in the rule configuration.
        /// </summary>
        /// <param name="businessObject">An instance of <see cref="Employee"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if the total sum of percentage type pay allocations is less than or equal to the max.</returns>
        public static bool PayAllocationsMaxPercentage(object businessObject, BusinessRuleArgs args)
        {
            IEmployee employee = (IEmployee)businessObject;
            // With no usable parameter, any positive percentage total fails, because the limit
            // stays 0.
            int maxPercentage = 0;
            IRule rule = args.Rule;
            if (rule.Parameters.Count() == 1)
            {
                int.TryParse(rule.Parameters.ElementAt(0).Value, out maxPercentage);
            }

            // Only percentage-type allocations are summed. Fixed amounts are ignored. A total
            // equal to the parameter passes, for example 60 + 40 against 100.
            if (employee.PayAllocations.Where(kvp => kvp.Value.AllocationType == AllocationType.Percentage).Sum(kvp => kvp.Value.AllocationAmount) > maxPercentage)
            {
                args.Result.Code = ValidationCodes.EmployeePayAllocationsMaxPercentage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that no PayAllocation has an amount less than the specified value in the rule parameters.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if there are no pay allocations with a value less than the 'minimum' specified in the rule parameters.</returns>
        public static bool PayAllocationsMin(object businessObject, BusinessRuleArgs args)
        {
            IEmployee employee = (IEmployee)businessObject;
            // A missing or unparseable parameter leaves the minimum at 0. Only negative amounts
            // then fail.
            int min = 0;
            IRule rule = args.Rule;
            if (rule.Parameters.Count() == 1)
            {
                int.TryParse(rule.Parameters.ElementAt(0).Value, out min);
            }

            foreach (var payAllocation in employee.PayAllocations)
            {
                // This applies to every allocation type alike, so the same minimum is compared
                // against both percentages and amounts.
                if (payAllocation.Value.AllocationAmount < min)
                {
                    args.Result.Code = ValidationCodes.EmployeePayAllocationsMin;
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region required validation 

        /// <summary>
        /// Validate the <see cref="IEmployee.PaymentMethod"/>
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="Employee"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>Whether the rule validation pass</returns>
        public static bool ValidatePaymentMethod(object businessObject, BusinessRuleArgs args)
        {
            var employee = (IEmployee)businessObject;

            // Only employee cards must have a payment method. Other card types may keep None.
            if (employee.Type == CardType.Employee && employee.PaymentMethod == PayMethod.None)
            {
                args.Result.Code = ValidationCodes.PaymentMethodRequired;
                return false;
            }

            return true;
        }

        #endregion
        
    }
}
