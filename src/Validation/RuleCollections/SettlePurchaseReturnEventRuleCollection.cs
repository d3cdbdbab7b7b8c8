/*
 * Registers two error rules on a settle purchase return event, both reported against
 * ForeignCurrencyId. Per their messages, the event's currency id must equal that of the linked
 * debit event and that of the purchase event.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettlePurchaseReturnEventRuleCollection : RuleCollection<ISettlePurchaseReturnEvent>
    {
        /// <summary>
        /// Both currency rules share this single property name, so their messages are attached to
        /// the same field.
        /// </summary>
        private const string ForeignCurrencyIdProperty = "ForeignCurrencyId";

        public SettlePurchaseReturnEventRuleCollection()
        {
            Add(new BusinessRule(SettlePurchaseReturnValidation.ValidateDebitCurrencyId, Severity.Error, ForeignCurrencyIdProperty, "The Event and the Debit event currency ids must be equal"));
            Add(new BusinessRule(SettlePurchaseReturnValidation.ValidatePurchaseCurrencyIds, Severity.Error, ForeignCurrencyIdProperty, "The Event and the Purchase event currency ids must be equal"));
        }
    }
}
