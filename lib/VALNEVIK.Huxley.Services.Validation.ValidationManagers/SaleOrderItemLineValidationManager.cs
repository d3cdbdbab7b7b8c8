/*
 * Ties sale order item lines to a company file and the item line rule set, and leaves the checking
 * to the generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderItemLineRuleCollection on ISaleOrderItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderItemLine))]
    public class SaleOrderItemLineValidationManager : ValidationManager<ISaleOrderItemLine>
    {
        public SaleOrderItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction creates its own collection rather than reusing one.
            AddBusinessRules(new SaleOrderItemLineRuleCollection().Rules);
        }
    }
}
