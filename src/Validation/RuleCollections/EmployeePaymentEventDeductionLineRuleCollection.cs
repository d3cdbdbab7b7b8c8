using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details deduction line entity.
    /// </summary>
    public class EmployeePaymentEventDeductionLineRuleCollection : RuleCollection<IEmployeePaymentEventDeductionLine>
    {
        /// <summary>
        /// No rules are registered here, so deduction lines on a payment event pass this collection
        /// with nothing checked.
        /// </summary>
        public EmployeePaymentEventDeductionLineRuleCollection()
        {
        }
    }
}
