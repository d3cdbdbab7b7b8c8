/*
 * Gives pay liability deduction lines one error-severity syntax rule requiring their deduction
 * payroll category id to exist. The rule reports under a property name derived from a lambda over
 * the line interface.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    
    /// <summary>
    /// The PayLiabilityEventDeductionLine RuleCollection
    /// </summary>
    public class PayLiabilityEventDeductionLineRuleCollection : RuleCollection<IPayLiabilityEventDeductionLine>
    {
        /// <summary>
        /// Deduction Payroll Category Id
        /// </summary>
        private static readonly string PROPERTY_DEDUCTIONPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventDeductionLine, int>(e => e.DeductionPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventDeductionLineRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventDeductionLineRuleCollection()
        {
            // This is the only rule this collection adds. A line whose category id is rejected
            // yields one Error result under DeductionPayrollCategoryId, and its message describes
            // the id as a foreign key.
            this.Add(new BusinessRule(PayLiabilityEventDeductionLineValidation.ValidateDeductionPayrollCategoryIdExists, Severity.Error, PROPERTY_DEDUCTIONPAYROLLCATEGORYID, "Deduction Payroll Category foreign key must exist.", RuleType.Syntax));
        }
    }
}
