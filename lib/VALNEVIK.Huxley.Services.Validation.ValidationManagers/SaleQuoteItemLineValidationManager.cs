/*
 * Validates item lines on sale quotes. The generic base manager gets the company file and the item
 * line rules added here, and it does the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteItemLineRuleCollection on ISaleQuoteItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteItemLine))]
    public class SaleQuoteItemLineValidationManager : ValidationManager<ISaleQuoteItemLine>
    {
        public SaleQuoteItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after the base constructor, so the base is set up before the rules arrive.
            AddBusinessRules(new SaleQuoteItemLineRuleCollection().Rules);
        }
    }
}
