/*
 * Validates the shared base of sale quote lines. Construction hands the company file to the base
 * manager and then adds one collection's rules for the base class to run.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteLineBaseRuleCollection on ISaleQuoteLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteLineBase))]
    public class SaleQuoteLineBaseValidationManager : ValidationManager<ISaleQuoteLineBase>
    {
        public SaleQuoteLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager makes its own collection and passes on only its Rules list.
            AddBusinessRules(new SaleQuoteLineBaseRuleCollection().Rules);
        }
    }
}
