/*
 * Registers maximum-length Error rules for the three ICardPaymentDetails strings: card number,
 * card name and authorisation code. The limits quoted in the messages (25, 50 and 255 characters)
 * are not passed by these calls, so changing a message does not change what the check enforces.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardPaymentDetailsRuleCollection : RuleCollection<ICardPaymentDetails>
    {
        private const string PROPERTY_CARD_NUMBER = "CardNumber";
        private const string PROPERTY_CARD_NAME = "CardName";
        private const string PROPERTY_AUTHORISATION_CODE = "AuthorisationCode";

        public CardPaymentDetailsRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CARD_NUMBER, "CardNumber should not have more than 25 characters."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CARD_NAME, "CardName should not have more than 50 characters."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_AUTHORISATION_CODE, "Authorisation Code should not have more than 255 characters."));
        }
    }
}
