/*
 * Validation of IPurchaseEventFinancialLine is the base ValidationManager plus rules from one
 * collection loaded in the constructor. The attribute names the same interface as the generic
 * argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseEventFinancialLineRuleCollection on IPurchaseEventFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseEventFinancialLine))]
    public class PurchaseEventFinancialLineValidationManager : ValidationManager<IPurchaseEventFinancialLine>
    {
        /// <summary>
        /// The company file is forwarded unchanged to the base class.
        /// </summary>
        public PurchaseEventFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and adds only its Rules.
            AddBusinessRules(new PurchaseEventFinancialLineRuleCollection().Rules);
        }
    }
}
