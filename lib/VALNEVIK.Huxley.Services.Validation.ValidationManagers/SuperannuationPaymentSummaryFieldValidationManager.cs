using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SuperannuationPaymentSummaryFieldRuleCollection on ISuperannuationPaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISuperannuationPaymentSummaryField))]
    public class SuperannuationPaymentSummaryFieldValidationManager : ValidationManager<ISuperannuationPaymentSummaryField>
    {
        public SuperannuationPaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new SuperannuationPaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
