/*
 * Registers the rules for IBaseInventoryBasedEvent. The memo and event id get string checks, and
 * the event id must also have no leading or trailing spaces. The occurred date must be present and
 * valid, and is checked against the lock period, financial year and conversion month by
 * BaseInventoryBasedEventValidation. The category must exist and is required depending on a
 * preference. All rules are Errors except the financial-year check.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.ValidationFramework;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BaseInventoryBasedEventRuleCollection : RuleCollection<IBaseInventoryBasedEvent>
    {
        /// <summary>
        /// These strings carry an Inventory prefix, while the messages use the short names.
        /// </summary>
        private const string PROPERTY_EVENTID = "InventoryEventId";
        private const string PROPERTY_DATEOCCURRED = "InventoryDateOccurred";
        private const string PROPERTY_CATEGORYID = "InventoryCategoryId";
        private const string PROPERTY_MEMO = "InventoryMemo";


        public BaseInventoryBasedEventRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_MEMO, "Memo maximum length is 255"));
            Add(new BusinessRule(CommonBusinessRules.DateTimeRequired, Severity.Error, PROPERTY_DATEOCCURRED, "Transaction Date required"));
            Add(new BusinessRule(CommonBusinessRules.DateTimeInvalid, Severity.Error, PROPERTY_DATEOCCURRED, "Invalid Transaction Date"));
            Add(new BusinessRule(BaseInventoryBasedEventValidation.ValidateDateOccurredInLockPeriod, Severity.Error, PROPERTY_DATEOCCURRED, "You may not enter transactions dated in the lock date."));
            // This is the only Warning here and the only rule passed isOverRidable: true.
            Add(new BusinessRule(BaseInventoryBasedEventValidation.ValidateDateOccurredBeforeFinancialYear, Severity.Warning, PROPERTY_DATEOCCURRED, "You may not enter transactions before the beginning of your fiscal year.", isOverRidable: true));
            Add(new BusinessRule(BaseInventoryBasedEventValidation.ValidateDateOccurredBeforeConversionMonth, Severity.Error, PROPERTY_DATEOCCURRED, "You may not enter transactions before your conversion date."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_EVENTID, "EventId maximum length is 8"));
            // Leading and trailing spaces are separate rules, so each failure reports its own
            // message.
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_EVENTID, "EventID cannot contain trailing spaces."));
            Add(new BusinessRule(CommonBusinessRules.CategoryIdExists, Severity.Error, PROPERTY_CATEGORYID, "Category no longer exists"));
            // Runs after the existence check. Its message ties the requirement to the Use Category
            // Preference setting.
            Add(new BusinessRule(BaseInventoryBasedEventValidation.ValidateCategoryRequired, Severity.Error, PROPERTY_CATEGORYID, "Category required since Use Category Preference is checked" ));
        }
    }
}
