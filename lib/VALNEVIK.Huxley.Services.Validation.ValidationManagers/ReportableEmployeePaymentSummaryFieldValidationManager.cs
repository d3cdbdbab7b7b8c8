/*
 * Checks reportable employee payment summary fields. The constructor hands the company file to the
 * generic base manager and then loads one rule collection, and the base class does the actual
 * validation with those rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReportableEmployeePaymentSummaryFieldRuleCollection on IReportableEmployeePaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReportableEmployeePaymentSummaryField))]
    public class ReportableEmployeePaymentSummaryFieldValidationManager : ValidationManager<IReportableEmployeePaymentSummaryField>
    {
        public ReportableEmployeePaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh rule collection is built for each manager instance, and only its Rules list
            // is passed on.
            AddBusinessRules(new ReportableEmployeePaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
