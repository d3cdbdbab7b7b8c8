/*
 * Validates freight lines on sale quotes. The base manager receives the company file and the
 * freight line rules added in the constructor, and it runs the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteFreightLineRuleCollection on ISaleQuoteFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteFreightLine))]
    public class SaleQuoteFreightLineValidationManager : ValidationManager<ISaleQuoteFreightLine>
    {
        public SaleQuoteFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction builds its own collection rather than sharing one.
            AddBusinessRules(new SaleQuoteFreightLineRuleCollection().Rules);
        }
    }
}
