/*
 * Loads the rules of TimesheetEntryTransactionLineRuleCollection into a ValidationManager for
 * ITimeSheetEntryTransactionLine when constructed. The collection and the interface are spelled
 * differently (Timesheet versus TimeSheet), but the attribute and the generic argument must still
 * name the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TimesheetEntryTransactionLineRuleCollection on ITimeSheetEntryTransactionLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITimeSheetEntryTransactionLine))]
    public class TimesheetEntryTransactionLineValidationManager : ValidationManager<ITimeSheetEntryTransactionLine>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which C# runs before this
        /// body.
        /// </summary>
        public TimesheetEntryTransactionLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is created per manager; just its Rules are added and the
            // collection object is not kept.
            AddBusinessRules(new TimesheetEntryTransactionLineRuleCollection().Rules);
        }
    }
}
