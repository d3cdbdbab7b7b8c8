/*
 * Loads the rules of SettleSaleReturnToSaleEventLineRuleCollection into a ValidationManager for
 * ISettleSaleReturnToSaleEventLine on construction. The attribute's type and the generic argument
 * are the same interface and must change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettleSaleReturnToSaleEventLineRuleCollection on ISettleSaleReturnToSaleEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettleSaleReturnToSaleEventLine))]
    public class SettleSaleReturnToSaleEventLineValidationManager : ValidationManager<ISettleSaleReturnToSaleEventLine>
    {
        /// <summary>
        /// The company file is handed straight to the base constructor, which completes before this
        /// body.
        /// </summary>
        public SettleSaleReturnToSaleEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is created per manager; just its Rules are passed on and the
            // collection is not stored.
            AddBusinessRules(new SettleSaleReturnToSaleEventLineRuleCollection().Rules);
        }
    }
}
