/*
 * Attaches five employee rules, four on PayAllocations and one on PaymentMethod, each pairing an
 * EmployeeValidation check with a property name and a message. The property names are not typed as
 * strings; they come from static initializers that pass lambdas over IEmployee to
 * ObjectDescriber.GetName.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeeRuleCollection : RuleCollection<IEmployee>
    {
        /// <summary>
        /// Static and read-only, so the lambda is evaluated once when the type initializes and
        /// every collection instance shares the resulting string.
        /// </summary>
        private static readonly string PROPERTY_PAY_ALLOCATIONS = ObjectDescriber.GetName((IEmployee e) => e.PayAllocations);
        private static readonly string PROPERTY_PAYMENT_METHOD = ObjectDescriber.GetName((IEmployee e) => e.PaymentMethod);

        public EmployeeRuleCollection()
        {
            Add(new BusinessRule(EmployeeValidation.PayAllocationsMinCount, PROPERTY_PAY_ALLOCATIONS, "Minumum number of PayAllocations per card is 1 if PayMethod is Electronic."));
            Add(new BusinessRule(EmployeeValidation.PayAllocationsMaxCount, PROPERTY_PAY_ALLOCATIONS, "Maximum number of PayAllocations per card is 3."));
            Add(new BusinessRule(EmployeeValidation.PayAllocationsMaxPercentage, PROPERTY_PAY_ALLOCATIONS, "Total percentage for all PayAllocations should not be more than 100."));
            Add(new BusinessRule(EmployeeValidation.PayAllocationsMin, PROPERTY_PAY_ALLOCATIONS, "PayAllocations value should not be negative."));
            Add(new BusinessRule(EmployeeValidation.ValidatePaymentMethod, PROPERTY_PAYMENT_METHOD, "Payment method cannot be unknown."));
        }
    }
}
