/*
 * Declares the rule collection for single event schedules; it registers no rules itself.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SingleEventScheduleRuleCollection : RuleCollection<ISingleEventSchedule>
    {
    }
}
