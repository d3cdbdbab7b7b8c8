/*
 * The attribute registers this manager against IReceivePaymentToSaleOrderLine. It loads a single
 * rule set into ValidationManager and keeps no state.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceivePaymentToSaleOrderLineRuleCollection on IReceivePaymentToSaleOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceivePaymentToSaleOrderLine))]
    public class ReceivePaymentToSaleOrderLineValidationManager : ValidationManager<IReceivePaymentToSaleOrderLine>
    {
        /// <summary>
        /// The base constructor takes the company file and finishes before this body runs.
        /// </summary>
        public ReceivePaymentToSaleOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction builds its own collection. Only its Rules reach the base, and no
            // reference to the collection is kept.
            AddBusinessRules(new ReceivePaymentToSaleOrderLineRuleCollection().Rules);
        }
    }
}
