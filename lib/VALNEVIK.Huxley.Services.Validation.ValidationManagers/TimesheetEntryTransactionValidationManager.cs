/*
 * Loads the rules of TimesheetEntryTransactionRuleCollection into a ValidationManager for
 * ITimeSheetEntryTransaction on construction. The class and collection spell it Timesheet while
 * the interface spells it TimeSheet; the attribute and the generic argument name that same
 * interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TimesheetEntryTransactionRuleCollection on ITimeSheetEntryTransaction.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITimeSheetEntryTransaction))]
    public class TimesheetEntryTransactionValidationManager : ValidationManager<ITimeSheetEntryTransaction>
    {
        /// <summary>
        /// The company file goes only to the base constructor, which runs before the body.
        /// </summary>
        public TimesheetEntryTransactionValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own rule collection; only its Rules are handed to the base
            // and the collection is not stored.
            AddBusinessRules(new TimesheetEntryTransactionRuleCollection().Rules);
        }
    }
}
