/*
 * Loads the rules of SaleQuoteTimeBillingLineRuleCollection into a ValidationManager for
 * ISaleQuoteTimeBillingLine on construction. The attribute's type equals the generic argument, so
 * keep both matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteTimeBillingLineRuleCollection on ISaleQuoteTimeBillingLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteTimeBillingLine))]
    public class SaleQuoteTimeBillingLineValidationManager : ValidationManager<ISaleQuoteTimeBillingLine>
    {
        /// <summary>
        /// The company file is passed straight to the base constructor.
        /// </summary>
        public SaleQuoteTimeBillingLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A collection is created per instance, and its Rules are added once the base has been
            // built.
            AddBusinessRules(new SaleQuoteTimeBillingLineRuleCollection().Rules);
        }
    }
}
