/*
 * Validation manager for ICalendarDay whose rules come from a new CalendarDayRuleCollection added
 * in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ICalendarDay))]
    public class CalendarDayValidationManager : ValidationManager<ICalendarDay>
    {
        /// <summary>
        /// The factory creates it with the company file through reflection.
        /// </summary>
        public CalendarDayValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new CalendarDayRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
