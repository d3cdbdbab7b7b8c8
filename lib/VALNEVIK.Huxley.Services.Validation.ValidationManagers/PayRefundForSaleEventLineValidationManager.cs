/*
 * Validation of IPayRefundForSaleEventLine relies on the base ValidationManager plus rules loaded
 * from one collection in the constructor. The attribute's type must match the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayRefundForSaleEventLineRuleCollection on IPayRefundForSaleEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayRefundForSaleEventLine))]
    public class PayRefundForSaleEventLineValidationManager : ValidationManager<IPayRefundForSaleEventLine>
    {
        /// <summary>
        /// The company file is forwarded untouched; the base constructor runs before the rules are
        /// added.
        /// </summary>
        public PayRefundForSaleEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built without arguments, so the rule set does not vary by company
            // file.
            AddBusinessRules(new PayRefundForSaleEventLineRuleCollection().Rules);
        }
    }
}
