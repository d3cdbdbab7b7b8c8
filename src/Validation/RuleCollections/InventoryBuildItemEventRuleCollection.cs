/*
 * Registers five checks for a build-item event: that its Lines balance, that the quantity or value
 * on hand supports the transaction, two stock checks on UnitCount, and a check on DateOccurred.
 * All the handlers come from InventoryBuildItemEventValidation. Three rules use Envelope severity
 * and two use Warning: the negative-inventory stock rule and the date rule. The rules are added in
 * the order shown.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class InventoryBuildItemEventRuleCollection : RuleCollection<IBuildItemEvent>
    {
        /// <summary>
        /// These are literal keys that must match the IBuildItemEvent member names as strings; each
        /// rule reports against the key it is given here.
        /// </summary>
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";
        private const string PROPERTY_ITEM_UNITAMOUNT = "UnitAmount";
        private const string PROPERTY_DATE_OCCURRED = "DateOccurred";
        private const string PROPERTY_LINES = "Lines";

        public InventoryBuildItemEventRuleCollection() : base()
        {
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventValidation.ValidateLinesBalance),
                    Severity.Envelope,
                    PROPERTY_LINES,
                    "An unbalanced transaction may not be recorded.",
                    RuleType.Rule
                ));

            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventValidation.ValidateCurrentValue),
                    Severity.Envelope,
                    PROPERTY_ITEM_UNITAMOUNT,
                    "Invalid quantity or value on hand to record transaction",
                    RuleType.Rule
                ));

            // This repeats the pairing in the adjustment event collection: a Warning-level rule
            // for negative inventory followed by an Envelope-level insufficient-stock rule, both
            // keyed to UnitCount.
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventValidation.ValidateUnitCountForNegativeInventory),
                    Severity.Warning,
                    PROPERTY_LINE_UNITCOUNT,
                    "Insufficient stock to record transaction for negative inventory",
                    RuleType.Rule
                ));

            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventValidation.ValidateUnitCount),
                    Severity.Envelope,
                    PROPERTY_LINE_UNITCOUNT,
                    "Insufficient stock to record transaction",
                    RuleType.Rule
                ));

            // At Warning severity, this rule's message reports a changed DateOccurred on an event
            // flagged as DateOccurredIs13Period.
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventValidation.ValidationDateOccurredIs13PeriodChanged),
                    Severity.Warning,
                    PROPERTY_DATE_OCCURRED,
                    "The DateOccured has been changed for an flagged as being DateOccurredIs13Period",
                    RuleType.Rule
                ));
        }
    }
}
