/*
 * Ties header lines on sale quotes to a company file and one rule set, and leaves the checking to
 * the generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteHeaderLineRuleCollection on ISaleQuoteHeaderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteHeaderLine))]
    public class SaleQuoteHeaderLineValidationManager : ValidationManager<ISaleQuoteHeaderLine>
    {
        public SaleQuoteHeaderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is built for each instance, and just its Rules list is handed on.
            AddBusinessRules(new SaleQuoteHeaderLineRuleCollection().Rules);
        }
    }
}
