/*
 * Ties financial lines on sale quotes to a company file and one rule set, and the generic base
 * manager does the checking.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteFinancialLineRuleCollection on ISaleQuoteFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteFinancialLine))]
    public class SaleQuoteFinancialLineValidationManager : ValidationManager<ISaleQuoteFinancialLine>
    {
        public SaleQuoteFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after the base constructor, so the company file is with the base before the
            // rules are added.
            AddBusinessRules(new SaleQuoteFinancialLineRuleCollection().Rules);
        }
    }
}
