/*
 * Builds the set of business rules used to validate an activity in time billing. The constructor
 * registers each rule through Add, pairing a handler delegate with a severity, the property-name
 * string it reports against, a user-facing message and a rule type. General string and decimal
 * checks come from CommonBusinessRules. Activity-specific checks come from ActivityValidation:
 * unique ID, tax code, income account, and changes to an activity already used on slips.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ActivityRuleCollection : RuleCollection<IActivity>
    {
        #region Const..

        /// <summary>
        /// Each rule is keyed to a field by these string values, not by the constant names.
        /// PROPERTY_CHARGEABLE_STATUS holds "Chargeable" and PROPERTY_UNITTYPE_STATUS holds
        /// "ActivityUnitType".
        /// </summary>
        private const string PROPERTY_IDENTIFIER = "Identifier";
        private const string PROPERTY_NAME = "Name";
        private const string PROPERTY_DESCRIPTION = "Description";
        private const string PROPERTY_TAX_CODE_ID = "SoldTaxCodeId";
        private const string PROPERTY_INCOMEACCOUNT_ID = "IncomeAccountId";
        private const string PROPERTY_CHARGEABLE_STATUS = "Chargeable";
        private const string PROPERTY_UNITTYPE_STATUS = "ActivityUnitType";
        private const string PROPERTY_UNITDESCRIPTION = "UnitDescription";
        private const string PROPERTY_RATE = "Rate";
        #endregion
        public ActivityRuleCollection()
        {

            // Identifier gets four string rules: required, a length limit, and no leading or
            // trailing spaces. All four are Invalid severity.
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringRequired), Severity.Invalid, PROPERTY_IDENTIFIER, "Activity ID may not be blank.", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), Severity.Invalid, PROPERTY_IDENTIFIER, "Maximum number of characters for Activity ID", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringNoLeadingSpaces), Severity.Invalid, PROPERTY_IDENTIFIER, "Activity ID cannot contain leading spaces.", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringNoTrailingSpaces), Severity.Invalid, PROPERTY_IDENTIFIER, "Activity ID cannot contain trailing spaces.", RuleType.Mandatory));

            // Name and Description get only a length check. No required rule is registered for
            // either.
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), Severity.Invalid, PROPERTY_NAME, "Maximum number of characters for Activity Name", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), Severity.Invalid, PROPERTY_DESCRIPTION, "Maximum number of characters Activity Description", RuleType.Mandatory));
            // Identifier gets a fifth rule here, the duplicate-ID check. It is registered after
            // the Name and Description length checks rather than with the other Identifier rules.
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.ValidationActivityNumberExists), Severity.Invalid, PROPERTY_IDENTIFIER, "You already have an activity with that Activity ID.", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.TaxCodeIdIsValidNoINPIMP), Severity.Invalid, PROPERTY_TAX_CODE_ID, "TaxCode When Sold should not have INP/IMP tax code type. Also can not be blank.", RuleType.Mandatory));
            // Income account has two rules on the same property. A wrong account type is only a
            // Warning, while a blank account is Invalid.
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.ActivityDetailIncomeAccountType), Severity.Warning, PROPERTY_INCOMEACCOUNT_ID, "Income account should be Income/Other Income account type.", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.ActivityDetailIncomeAccountRequired), Severity.Invalid, PROPERTY_INCOMEACCOUNT_ID, "Income account can not be blank.", RuleType.Mandatory));
            // The chargeable and unit-type rules are both Invalid. Their messages tie them to
            // activities that already appear on activity slips.
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.ActivityDetailChargeableStatus), Severity.Invalid, PROPERTY_CHARGEABLE_STATUS, "This activity has been used on Activity Slips.Cannot change Chargeable Activity to non-chargeable", RuleType.Mandatory));
            Add(new BusinessRule(new BusinessRuleHandler(ActivityValidation.ActivityDetailHourlyStatus), Severity.Invalid, PROPERTY_UNITTYPE_STATUS, "This activity has been used on Activity Slips.Cannot change hourly Activity to non-hourly", RuleType.Mandatory));
            // UnitDescription, like Name, gets only a length check.
            Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), Severity.Invalid, PROPERTY_UNITDESCRIPTION, "Maximum number of characters UnitDescription", RuleType.Mandatory));
            // The three Rate rules use the longer constructor. It adds a separate ValidationCodes
            // value for each rule, so min, max and precision failures each carry their own code.
            // The final argument is false for all three.
            BusinessRule rateMinCheck = new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalMinValue), Severity.Invalid, PROPERTY_RATE, "Activity Rate should not be less than 0.", RuleType.Mandatory, ValidationCodes.ActivityRateMinValueCheckFailed, false);
            Add(rateMinCheck);
            BusinessRule rateMaxCheck = new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalMaxValue), Severity.Invalid, PROPERTY_RATE, "Activity Rate should not be more than 9,999,999,999,999.999999.", RuleType.Mandatory, ValidationCodes.ActivityRateMaxValueCheckFailed, false);
            Add(rateMaxCheck);
            BusinessRule ratePrecisionCheck = new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision), Severity.Invalid, PROPERTY_RATE, "Activity Rate precision incorrect.", RuleType.Mandatory, ValidationCodes.ActivityRatePrecisionCheckFailed, false);
            Add(ratePrecisionCheck);
        }
    }
}
