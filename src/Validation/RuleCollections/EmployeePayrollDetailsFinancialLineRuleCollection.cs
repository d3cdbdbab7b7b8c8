/*
 * Declares the rules for an employee payroll details financial line. Both rules target the
 * nullable JobId, so a job that does not exist and a job that is not a detail job are both
 * reported against that one field. Both checks come from
 * EmployeePayrollDetailsFinancialLineValidation.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollDetailsFinancialLineRuleCollection : RuleCollection<IEmployeePayrollDetailsFinancialLine>
    {
        /// <summary>
        /// The JobId property name is taken from the e =&gt; e.JobId expression. The int? type
        /// argument matches the nullable property.
        /// </summary>
        private static readonly string PROPERTY_JOBID = ObjectDescriber.GetName<IEmployeePayrollDetailsFinancialLine, int?>(e => e.JobId);

        public EmployeePayrollDetailsFinancialLineRuleCollection()
        {
            Add(new BusinessRule(EmployeePayrollDetailsFinancialLineValidation.ValidateJobIdExists,
                Severity.SevereError, PROPERTY_JOBID, "Job id does not exist."));

            Add(new BusinessRule(EmployeePayrollDetailsFinancialLineValidation.ValidateIsDetailsJob,
                Severity.SevereError, PROPERTY_JOBID, "Job is not a detail job."));
        }
    }
}
