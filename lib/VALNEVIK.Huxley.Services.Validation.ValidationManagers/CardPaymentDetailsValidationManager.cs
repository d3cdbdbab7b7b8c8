/*
 * Gives ICardPaymentDetails its validation manager, whose rules all come from
 * CardPaymentDetailsRuleCollection and are added in the constructor after the base takes the
 * company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardPaymentDetailsRuleCollection on ICardPaymentDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICardPaymentDetails))]
    public class CardPaymentDetailsValidationManager : ValidationManager<ICardPaymentDetails>
    {
        public CardPaymentDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection itself is not kept; only its Rules pass to the base.
            AddBusinessRules(new CardPaymentDetailsRuleCollection().Rules);
        }
    }
}
