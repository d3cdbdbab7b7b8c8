using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;

using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details entitlement line
    /// </summary>
    public class EmployeePaymentEventEntitlementLineRuleCollection : RuleCollection<IEmployeePaymentEventEntitlementLine>
    {
        /// <summary>
        /// This constructor is empty, so entitlement lines on a payment event are saved without any
        /// field checks from this collection.
        /// </summary>
        public EmployeePaymentEventEntitlementLineRuleCollection()
        {
        }
    }
}
