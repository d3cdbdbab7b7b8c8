using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the timesheet transaction entity.
    /// </summary>
    public class TimesheetEntryTransactionRuleCollection : RuleCollection<ITimeSheetEntryTransaction>
    {       
        /// <summary>
        /// Creates the rule collection for TimesheetEntry Transactions.
        /// </summary>
        public TimesheetEntryTransactionRuleCollection()
        {            
        }
    }
}
