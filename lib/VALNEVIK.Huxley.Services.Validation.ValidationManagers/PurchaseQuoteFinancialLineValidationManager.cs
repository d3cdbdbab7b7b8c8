/*
 * The attribute keys this manager to IPurchaseQuoteFinancialLine. It adds one rule set to the
 * ValidationManager base, which holds all state.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteFinancialLineRuleCollection on IPurchaseQuoteFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteFinancialLine))]
    public class PurchaseQuoteFinancialLineValidationManager : ValidationManager<IPurchaseQuoteFinancialLine>
    {
        /// <summary>
        /// The company file goes straight to the base constructor, ahead of rule registration.
        /// </summary>
        public PurchaseQuoteFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is built per construction. Its Rules are handed over, and the
            // collection itself is dropped.
            AddBusinessRules(new PurchaseQuoteFinancialLineRuleCollection().Rules);
        }
    }
}
