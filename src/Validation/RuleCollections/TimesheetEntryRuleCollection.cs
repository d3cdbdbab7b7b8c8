/*
 * Registers the checks for a timesheet entry. The customer, employee, job and hourly wages payroll
 * category it refers to must exist. The category must be an hourly one linked to the employee's
 * standard pay, and the notes must fit the maximum length. The employee may not change, and
 * neither may the category once the entry has been used on a paycheque. All nine rules are errors,
 * and each is filed under a property name resolved once from a lambda in the static fields.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.PayrollAU.ITimesheetEntry">ITimesheetEntry</see>.
    /// </summary>
    public class TimesheetEntryRuleCollection : RuleCollection<ITimesheetEntry>
    {
        #region Fields

        /// <summary>
        /// JobId and CustomerId are nullable, so their expressions use int? as the value type; the
        /// generic argument has to match the property type for the lambda to compile.
        /// </summary>
        private static readonly string PROPERTY_JOBID = ObjectDescriber.GetName<ITimesheetEntry, int?>(e => e.JobId);
        private static readonly string PROPERTY_HOURLY_WAGES_PAYROLLCATEGORYID = ObjectDescriber.GetName<ITimesheetEntry, int>(e => e.HourlyWagesPayrollCategoryId);
        private static readonly string PROPERTY_NOTES = ObjectDescriber.GetName<ITimesheetEntry, string>(e => e.Notes);
        private static readonly string PROPERTY_EMPLOYEE_ID = ObjectDescriber.GetName<ITimesheetEntry, int>(e => e.EmployeeId);
        private static readonly string PROPERTY_CUSTOMER_ID = ObjectDescriber.GetName<ITimesheetEntry, int?>(e => e.CustomerId);
        /// <summary>
        /// This resolves to the same name as PROPERTY_HOURLY_WAGES_PAYROLLCATEGORYID, so the
        /// paycheque rule and the three category rules are all filed under one property.
        /// </summary>
        private static readonly string PROPERTY_HOURLY_WAGES_PAYROLLCATEGORY = ObjectDescriber.GetName<ITimesheetEntry, int>(e => e.HourlyWagesPayrollCategoryId);
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimesheetEntryRuleCollection"/> class.
        /// </summary>
        public TimesheetEntryRuleCollection()
        {
            // Once the entry has been used on a paycheque, its payroll category is locked, and
            // this rule rejects any change to it.
            Add(new BusinessRule(TimesheetEntryValidation.PayrollCategoryAlreadyUsedOnPaycheque, Severity.Error, PROPERTY_HOURLY_WAGES_PAYROLLCATEGORY,
                "The payroll category cannot be changed because the timesheet record have been used on a paycheque."));
            // The message states 255, but the limit itself is applied by StringMaxLength, not by
            // this text.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NOTES,
                "Timesheet Notes length cannot be greater than 255."));
            Add(new BusinessRule(TimesheetEntryValidation.ValidateCustomerExists, Severity.Error, PROPERTY_CUSTOMER_ID,
                "Customer Id does not exist."));
            Add(new BusinessRule(TimesheetEntryValidation.ValidateEmployeeExists, Severity.Error, PROPERTY_EMPLOYEE_ID,
                "Employee Id does not exist."));
            // The three category checks run in order: existence, then hourly type, then the link
            // to the employee's standard pay.
            Add(new BusinessRule(TimesheetEntryValidation.ValidateHourlyWagesPayrollCategoryExists, Severity.Error,
                PROPERTY_HOURLY_WAGES_PAYROLLCATEGORYID, "Hourly Wages payroll category does not exist."));
            Add(new BusinessRule(TimesheetEntryValidation.ValidateWagesPayrollCategoryIsHourlyWages, Severity.Error,
                PROPERTY_HOURLY_WAGES_PAYROLLCATEGORYID, "Wages payroll category is not hourly."));
            Add(new BusinessRule(TimesheetEntryValidation.ValidateWagesPayrollCategoryIsLinkedToEmployeePayrollDetails, Severity.Error,
                PROPERTY_HOURLY_WAGES_PAYROLLCATEGORYID, "Wages payroll category is not linked to employee standard pay."));
            Add(new BusinessRule(TimesheetEntryValidation.ValidateJobExists, Severity.Error, PROPERTY_JOBID,
                "Job id does not exist."));
            // The employee cannot change on an existing entry, which adds to the existence check
            // already applied to the same property.
            Add(new BusinessRule(TimesheetEntryValidation.ValidateEmployeeNotChanged, Severity.Error, PROPERTY_EMPLOYEE_ID,
                "Cannot change employee on existing timesheet"));
        }

        #endregion Constructors
    }
}
