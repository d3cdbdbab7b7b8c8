/*
 * Validates ITimesheetEntry objects for a company file by giving the base ValidationManager the
 * rules of TimesheetEntryRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TimesheetEntryRuleCollection on ITimesheetEntry.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITimesheetEntry))]
    public class TimesheetEntryValidationManager : ValidationManager<ITimesheetEntry>
    {
        public TimesheetEntryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds a fresh rule collection and adds its Rules once, after the base
            // constructor has taken the company file.
            AddBusinessRules(new TimesheetEntryRuleCollection().Rules);
        }
    }
}
