using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;

using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the timesheet transaction entity.
    /// </summary>
    public class TimesheetEntryTransactionLineRuleCollection : RuleCollection<ITimeSheetEntryTransactionLine>
    {
        //Field constants
        private readonly string PROPERTY_TimeSheetEntryId = ObjectDescriber.GetName<ITimeSheetEntryTransactionLine, int>(e => e.TimeSheetEntryId);
    
        /// <summary>
        /// Adds business rules for TimesheetEntry Transaction Lines.
        /// </summary>
        public TimesheetEntryTransactionLineRuleCollection()
        {            
            // The rule is keyed to the TimeSheetEntryId property, so a failure is reported against
            // that field. Renaming the property moves the key with it, because the name comes from
            // the lambda rather than a literal.
            Add(new BusinessRule(TimeSheetEntryTransactionLineValidation.ValidateTimeSheetEntryExists, Severity.Denied, PROPERTY_TimeSheetEntryId, "TimesheetEntry ID may not be blank.", RuleType.Field));       
        }
    }
}
