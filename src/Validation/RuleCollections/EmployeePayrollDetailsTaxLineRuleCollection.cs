/*
 * Registers the validation rules for a tax line in an employee's payroll details: a single
 * Error-level rule, taken from EmployeePayrollDetailsTaxLineValidation, that checks the referenced
 * tax category exists.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollDetailsTaxLineRuleCollection : RuleCollection<IEmployeePayrollDetailsTaxLine>
    {
        /// <summary>
        /// This literal is the property name the rule's failure is reported against; it is a plain
        /// string, so renaming the interface member does not update it.
        /// </summary>
        const string PROPERTY_TAXPAYROLL_CATEGORYID = "TaxPayrollCategoryId";
        const string PROPERTY_JOBID = "JobId";

        public EmployeePayrollDetailsTaxLineRuleCollection()
        {
            Add(new BusinessRule(
                EmployeePayrollDetailsTaxLineValidation.ValidateTaxCategoryExists,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_TAXPAYROLL_CATEGORYID,
                "Tax Category does not exist."));
        }
    }
}
