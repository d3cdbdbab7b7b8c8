/*
 * Collects the rules for a receive-payment event: the card must be a customer, the lines' events
 * and orders must belong to that customer, and a foreign bank account must match the sale's
 * currency. Card and lines are also guarded against updates. Two of the eight rules are warnings,
 * for a customer with no sales and for blank payment details; the rest are errors. No rule passes
 * a RuleType, so all use the constructor's default.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceivePaymentEventRuleCollection : RuleCollection<IReceivePaymentEvent>
    {
        /// <summary>
        /// Each name is taken from a property lambda on IReceivePaymentEvent, with the type
        /// argument naming the property's type, as IList&lt;IReceivePaymentEventLineBase&gt; does
        /// for Lines.
        /// </summary>
        private static readonly string PROPERTY_CARDID = ObjectDescriber.GetName<IReceivePaymentEvent, int?>(b => b.CardId);
        private static readonly string PROPERTY_PAYMENTDETAILS = ObjectDescriber.GetName<IReceivePaymentEvent, IPaymentDetails>(b=> b.PaymentBankingDetails);
        private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IReceivePaymentEvent, IList<IReceivePaymentEventLineBase>>(b => b.Lines);
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IReceivePaymentEvent, int?>(b => b.AccountId);

        public ReceivePaymentEventRuleCollection()
        {
            Add(new BusinessRule(ReceivePaymentEventValidation.CardIsCustomer, Severity.Error, PROPERTY_CARDID, "CardId must be a customer"));
            // A customer with no sales only warns, while CardIsCustomer above fails the event.
            Add(new BusinessRule(ReceivePaymentEventValidation.CardHasSales, Severity.Warning, PROPERTY_CARDID, "Customer has no sales"));
            Add(new BusinessRule(ReceivePaymentEventValidation.PaymentDetailsBlank, Severity.Warning, PROPERTY_PAYMENTDETAILS, "Warning on blank payment details"));
            Add(new BusinessRule(ReceivePaymentEventValidation.CardNotUpdatable, Severity.Error, PROPERTY_CARDID, "CardId may not be updated"));
            Add(new BusinessRule(ReceivePaymentEventValidation.LinesNotUpdatable, Severity.Error, PROPERTY_LINES, "Lines may not be updated"));
            // Three rules report against Lines: the update guard above and the two ownership
            // checks on events and orders.
            Add(new BusinessRule(ReceivePaymentEventValidation.LineEventsBelongToCard, Severity.Error, PROPERTY_LINES, "Events in the lines do not belong to the Customer"));
            Add(new BusinessRule(ReceivePaymentEventValidation.LineOrdersBelongToCard, Severity.Error, PROPERTY_LINES, "Orders in the lines do not belong to the Customer"));
            Add(new BusinessRule(ReceivePaymentEventValidation.ForeignBankAccountIsInvalid, Severity.Error, PROPERTY_ACCOUNTID, "Foreign bank account should have the same currency of the sale"));
        }
    }
}
