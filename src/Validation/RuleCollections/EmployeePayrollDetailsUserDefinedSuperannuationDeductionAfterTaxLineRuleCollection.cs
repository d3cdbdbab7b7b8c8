/*
 * Holds the single validation rule for a user-defined after-tax superannuation deduction line: it
 * reports an error against the line's payroll category id when the after-tax validation method
 * finds that the referenced category does not exist.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLineRuleCollection : RuleCollection<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// The name is taken from a lambda, so renaming
        /// SuperannuationDeductionAfterTaxPayrollCategoryId on the interface updates the reported
        /// name with no text to edit here.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORYID = ObjectDescriber.GetName<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine, int>
                                                                       (e => e.SuperannuationDeductionAfterTaxPayrollCategoryId);

        public EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLineRuleCollection()
        {
            Add(
                new BusinessRule(EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLineValidation.ValidateSuperannuationDeductionAfterTaxCategoryExists,
                                 Severity.Error,
                                 PROPERTY_PAYROLL_CATEGORYID,
                                 "Payroll category does not exist.",
                                 RuleType.None));
        }
    }
}
