/*
 * Loads the rules of SettleSaleReturnToSaleOrderLineRuleCollection into a ValidationManager for
 * ISettleSaleReturnToSaleOrderLine when constructed. The attribute and the generic argument name
 * the same interface, so keep them matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettleSaleReturnToSaleOrderLineRuleCollection on ISettleSaleReturnToSaleOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettleSaleReturnToSaleOrderLine))]
    public class SettleSaleReturnToSaleOrderLineValidationManager : ValidationManager<ISettleSaleReturnToSaleOrderLine>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it runs before the body.
        /// </summary>
        public SettleSaleReturnToSaleOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own rule collection; only its Rules reach the base and the
            // collection is not kept.
            AddBusinessRules(new SettleSaleReturnToSaleOrderLineRuleCollection().Rules);
        }
    }
}
