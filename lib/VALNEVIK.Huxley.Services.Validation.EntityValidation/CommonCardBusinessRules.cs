using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Rules about the cards that other records name.
    /// </summary>
    public static class CommonCardBusinessRules
    {
        /// <summary>
        /// The card named as a salesperson is an employee's card.
        /// </summary>
        public static bool ValidationCardType(ICard card, BusinessRuleArgs args)
        {
            if (card.Type != CardType.Employee)
            {
                args.Result.Code = ValidationCodes.InvalidCardType;
                return false;
            }
            return true;
        }
    }
}
