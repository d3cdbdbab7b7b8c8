/*
 * Builds the fixed set of validation rules for IBusinessEventBase. The constructor registers each
 * rule with a check delegate, a severity, the property name it is reported against and a message.
 * The checks come from CommonBusinessRules and BusinessEventBaseValidation. The property names are
 * plain string constants, so they do not follow a rename of the entity's properties.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BusinessEventBaseRuleCollection : RuleCollection<IBusinessEventBase>
    {
        /// <summary>
        /// Literal property names that tie each rule to a field. Each must spell an
        /// IBusinessEventBase property exactly, because the compiler cannot check them.
        /// </summary>
        private const string PROPERTY_EVENTID = "EventId";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_CURRENCYID = "CurrencyId";
        private const string PROPERTY_ID = "Id";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_CONNECTED_BUSINESSEVENT_ID = "ConnectedBusinessEventId";
        private const string PROPERTY_REVERSAL_BUSINESSEVENT_ID = "ReversalBusinessEventId";

        public BusinessEventBaseRuleCollection()
        {
            // No length is passed to StringMaxLength here, so the 8 in the message does not set
            // the limit. Editing the message alone does not change the rule.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_EVENTID, "EventId maximum length is 8"));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain trailing spaces."));

            Add(new BusinessRule(CommonBusinessRules.CategoryIdExists, Severity.Error, PROPERTY_CATEGORYID, "Category no longer exists"));
            
            // Both category rules share the CategoryId key. One checks that a chosen category
            // still exists. The other requires a category when the preference named in the message
            // is checked.
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateCategoryRequired, Severity.Error, PROPERTY_CATEGORYID, "Category required since Use Category Preference is checked"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateCurrency, Severity.Error, PROPERTY_CURRENCYID, "CurrencyId should be set when the business event is foreign "));

            // This is the only Warning in the collection. It is keyed to Id rather than to a
            // single field because it concerns the reconciled event as a whole.
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateBankReconciliationChangeWarning, Severity.Warning, PROPERTY_ID, "Business event has been reconciled"));

            Add(new BusinessRule(BusinessEventBaseValidation.ValidationTaxRateForForeignCurrency, Severity.Error, PROPERTY_LINES, "Must select 0% rate Tax code"));
            
            // The connected and reversal rules below guard the links between events: the same
            // type, no reversals on a connected original, not both links at once, no connected
            // events on a reversed original, and no link to itself.
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateConnectedEventBusinessEventExistsAndType, Severity.Error, PROPERTY_CONNECTED_BUSINESSEVENT_ID, "Connected BusinessEvent must be of the same BusinessEventType"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateOriginalConnectedBusinessEventDoesNotHaveReversals, Severity.Error, PROPERTY_CONNECTED_BUSINESSEVENT_ID, "Connected BusinessEvent must not have Reversals"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateConnectedBusinessEventIsNotBothConnectedAndReversal, Severity.Error, PROPERTY_CONNECTED_BUSINESSEVENT_ID, "BusinessEvent must not have both ConnectedBusinessEvent and ReversalBusinessEvent"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateOriginalReversalBusinessEventDoesNotHaveConnectedEvents, Severity.Error, PROPERTY_REVERSAL_BUSINESSEVENT_ID, "Reversed BusinessEvent must not have Connected Events"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateConnectedBusinessEventIsNotItself, Severity.Error, PROPERTY_CONNECTED_BUSINESSEVENT_ID, "Connected BusinessEvent must not connect to itself"));
            Add(new BusinessRule(BusinessEventBaseValidation.ValidateReversalBusinessEventIsNotItself, Severity.Error, PROPERTY_REVERSAL_BUSINESSEVENT_ID, "Reversed BusinessEvent must not reverse itself"));
        }
    }
}
