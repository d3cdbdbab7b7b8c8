/*
 * Validates header lines on sale orders by giving the base manager the company file and one set of
 * header line rules to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderHeaderLineRuleCollection on ISaleOrderHeaderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderHeaderLine))]
    public class SaleOrderHeaderLineValidationManager : ValidationManager<ISaleOrderHeaderLine>
    {
        public SaleOrderHeaderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs only after the base constructor has taken the company file.
            AddBusinessRules(new SaleOrderHeaderLineRuleCollection().Rules);
        }
    }
}
