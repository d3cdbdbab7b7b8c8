/*
 * Builds the validation rule set for a sale quote. The constructor registers each check with the
 * base collection through Add. Each check pairs a validator from the common rules or the
 * sale-quote validation class with a severity, the name of the property it concerns and the
 * message to report. Several rules share a property, with five on EventId alone, so one field can
 * collect more than one message. The two duplicate-number checks, the wildcard-character check and
 * the credit-limit check are registered as warnings, and the rest as errors.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Parameters;
using VALNEVIK.Huxley.Services.API.Contracts.Common;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Utils;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleQuoteRuleCollection : RuleCollection<ISaleQuote>
    {
        /// <summary>
        /// Property names are plain strings, so a misspelling against the entity's property would
        /// still compile. Keeping them as constants gives every rule below one shared spelling.
        /// </summary>
        private const string PROPERTY_EVENTID = "EventId";
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_STATUS = "Status";

        public SaleQuoteRuleCollection()
        {
            // The limit and the pattern used by the common rules are not passed here, so the
            // figures in the messages must be kept in step with those rules by hand.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_EVENTID, "EventID maximum length is 8"));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain trailing spaces."));
            Add(new BusinessRule(SaleQuoteValidation.ValidationDuplicateSaleInvoice, Severity.Warning, PROPERTY_EVENTID, "Duplicate journal number warning"));
            Add(new BusinessRule(SaleQuoteValidation.ValidationDuplicateCustomerPO, Severity.Warning, PROPERTY_REFERENCE_FOR_CARD, "Duplicate Customer PO number warning"));
            Add(new BusinessRule(SaleQuoteValidation.ValidateCard, Severity.Error, PROPERTY_CARDID, "Customer Credit is on hold or Invalid CardType"));
            // The single-freight-line and layout-type checks are both reported against Lines
            // rather than a single field.
            Add(new BusinessRule(SaleQuoteValidation.ValidationSingleFreightLine, Severity.Error, PROPERTY_LINES, "Must be a single freight line."));
            Add(new BusinessRule(SaleQuoteValidation.ValidationLayoutTypes, Severity.Error, PROPERTY_LINES, "Cannot Have Different Layout Types on the same Sale Quote."));
            // CategoryId is checked by a sale-quote validator rather than a common required rule,
            // so whether a category is needed depends on that validator, per the message about the
            // category preference.
            Add(new BusinessRule(SaleQuoteValidation.ValidateCategoryRequired, Severity.Error, PROPERTY_CATEGORYID, "Category required since Use Category Preference is checked"));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Warning, PROPERTY_EVENTID, "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your sale number."));
            Add(new BusinessRule(SaleQuoteValidation.ValidationCreditLimit, Severity.Warning, PROPERTY_AMOUNT, "Exceeds Credit Limit."));
            Add(new BusinessRule(SaleQuoteValidation.ValidationTaxRateForForeignCurrency, Severity.Error, PROPERTY_LINES, "Must select 0% rate Tax code"));
            Add(new BusinessRule(SaleQuoteValidation.ValidateStatus, Severity.Error, PROPERTY_STATUS, "Status cannot be Invoiced if it isn't converted to an invoice"));

        }
    }
}
