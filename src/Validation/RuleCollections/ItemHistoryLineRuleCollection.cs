/*
 * Registers two rules for an item history line, both at Envelope severity: HistoryPeriod and
 * HistoryYear are each checked by an ItemHistoryLineValidation handler. The messages give the
 * bounds: a period between 1 and the number of accounting periods that is not before the
 * convention date, and a year not below the convention year.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemHistoryLineRuleCollection : RuleCollection<IItemHistoryLine>
    {
        private const string PROPERTY_HISTORY_YEAR = "HistoryYear";
        private const string PROPERTY_HISTORY_PERIOD = "HistoryPeriod";

        public ItemHistoryLineRuleCollection()
            : base()
        {
            // The period rule's single message covers two conditions: the range check and the
            // convention-date check.
            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(ItemHistoryLineValidation.ValidateHistoryPeriod),
                    Severity.Envelope,
                    PROPERTY_HISTORY_PERIOD,
                    "History Period must be in between 1 to number of accounting period. Period before convention date is not allowed.",
                    RuleType.Rule
                    ));

            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(ItemHistoryLineValidation.ValidateHistoryYear),
                    Severity.Envelope,
                    PROPERTY_HISTORY_YEAR,
                    "History Year cann't < Convention Year.",
                    RuleType.Rule
                    ));
        }
    }
}
