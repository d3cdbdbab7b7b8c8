/*
 * Holds the one validation rule for a user-defined before-tax superannuation deduction line: the
 * constructor registers an error-level check that the payroll category named by the line exists.
 * It mirrors the after-tax and expense line collections, differing only in the entity, the
 * category id property and the validation method it points to.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Represents the validation rule collection for the <see cref="IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine"/> business entity.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLineRuleCollection : RuleCollection<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// Derived once per type from a lambda over
        /// SuperannuationDeductionBeforeTaxPayrollCategoryId, so the rule reports against that
        /// member's name rather than a typed literal.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORYID = ObjectDescriber.GetName<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine, int>
                                                                       (e => e.SuperannuationDeductionBeforeTaxPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLineRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLineRuleCollection()
        {
            Add(
                new BusinessRule(EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLineValidation.ValidateSuperannuationDeductionBeforeTaxCategoryExists,
                                 Severity.Error,
                                 PROPERTY_PAYROLL_CATEGORYID,
                                 "Payroll category does not exist.",
                                 RuleType.None));
        }
    }
}
