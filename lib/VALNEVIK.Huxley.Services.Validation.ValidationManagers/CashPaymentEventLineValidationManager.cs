/*
 * Gives ICashPaymentEventLineBase a validation manager whose rules, from
 * CashPaymentEventLineRuleCollection, are added right after the base constructor takes the company
 * file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashPaymentEventLineRuleCollection on ICashPaymentEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashPaymentEventLineBase))]
    public class CashPaymentEventLineValidationManager : ValidationManager<ICashPaymentEventLineBase>
    {
        public CashPaymentEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // ICashPaymentEventLineTemplateBase is registered with a separate manager and
            // collection.
            AddBusinessRules(new CashPaymentEventLineRuleCollection().Rules);
        }
    }
}
