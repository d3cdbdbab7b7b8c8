using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details expense line entity.
    /// </summary>
    public class EmployeePaymentEventExpenseLineRuleCollection : RuleCollection<IEmployeePaymentEventExpenseLine>
    {
        /// <summary>
        /// No rules are added, so expense lines on a payment event have no field validation in this
        /// collection.
        /// </summary>
        public EmployeePaymentEventExpenseLineRuleCollection()
        {
        }
    }
}
