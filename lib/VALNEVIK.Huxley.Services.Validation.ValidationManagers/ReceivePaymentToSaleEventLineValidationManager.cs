/*
 * The attribute keys this manager to IReceivePaymentToSaleEventLine. It adds one rule set to the
 * ValidationManager base and holds no fields.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceivePaymentToSaleEventLineRuleCollection on IReceivePaymentToSaleEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceivePaymentToSaleEventLine))]
    public class ReceivePaymentToSaleEventLineValidationManager : ValidationManager<IReceivePaymentToSaleEventLine>
    {
        /// <summary>
        /// The company file goes directly to the base constructor ahead of rule registration.
        /// </summary>
        public ReceivePaymentToSaleEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is made per instance. Only its Rules are handed over, and the
            // collection object is discarded.
            AddBusinessRules(new ReceivePaymentToSaleEventLineRuleCollection().Rules);
        }
    }
}
