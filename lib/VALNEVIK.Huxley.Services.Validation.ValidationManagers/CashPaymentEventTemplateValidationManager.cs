/*
 * Handles validation of ICashPaymentEventTemplate with CashPaymentEventTemplateRuleCollection. The
 * company file goes to the base, and the rules are loaded in the same constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashPaymentEventTemplateRuleCollection on ICashPaymentEventTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashPaymentEventTemplate))]
    public class CashPaymentEventTemplateValidationManager : ValidationManager<ICashPaymentEventTemplate>
    {
        public CashPaymentEventTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created for each manager and dropped after its Rules are added.
            AddBusinessRules(new CashPaymentEventTemplateRuleCollection().Rules);
        }
    }
}
