/*
 * Assembles the validation rules for activity slips: the constructor registers a series of
 * BusinessRule entries. Each entry pairs a check from CommonBusinessRules or
 * ActivitySlipValidation with a severity, the property name the result is reported against, a
 * message and the ServiceLevel rule type. Property names come from the static fields, which are
 * built from member-access lambdas once per type load. If an IActivitySlip member is removed or
 * renamed, its lambda fails to compile rather than leaving a stale string. The class only fills
 * the list through the inherited Add and runs none of the checks itself.
 */
using System;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Declares no instance fields of its own; everything it contributes goes through Add in the
    /// constructor, and every rule added uses RuleType.ServiceLevel.
    /// </summary>
    public class ActivitySlipRuleCollection : RuleCollection<IActivitySlip>
    {
        #region Initial Declaration

        /// <summary>
        /// This field and PROPERTY_HourlyWagesPayrollCategoryId both read
        /// HourlySalaryPayrollCategoryId. As a result, the paycheque rule and the three hourly
        /// wages rules all report against the same property name.
        /// </summary>
        private static readonly string PROPERTY_ACTIVITYSLIP_PAYROLLCATEGORY = ObjectDescriber.GetName<IActivitySlip, int?>(e => e.HourlySalaryPayrollCategoryId);
        private static readonly string PROPERTY_ACTIVITYSLIP_IDENTIFIER = ObjectDescriber.GetName<IActivitySlip, string>(e => e.Identifier);
        private static readonly string PROPERTY_ACTIVITYSLIP_CUSTOMERID = ObjectDescriber.GetName<IActivitySlip, int?>(e => e.CustomerId);
        private static readonly string PROPERTY_ACTIVITYSLIP_PROVIDERCARDID = ObjectDescriber.GetName<IActivitySlip, int>(e => e.ProviderCardId);
        private static readonly string PROPERTY_ACTIVITYSLIP_ACTIVITYID = ObjectDescriber.GetName<IActivitySlip, int>(e => e.ActivityId);
        private static readonly string PROPERTY_ACTIVITYSLIP_UNIT = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.UnitCount);
        private static readonly string PROPERTY_ACTIVITYSLIP_RATE = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.Rate);
        private static readonly string PROPERTY_ACTIVITYSLIP_NOTES = ObjectDescriber.GetName<IActivitySlip, string>(e => e.Notes);
        private static readonly string PROPERTY_ADJUSTMENTCOUNT = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.AdjustmentCount);
        private static readonly string PROPERTY_ALREADYBILLEDCOUNT = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.AlreadyBilledCount);
        private static readonly string PROPERTY_ADJUSTMENTAMOUNT = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.AdjustmentAmount);
        private static readonly string PROPERTY_ALREADYBILLEDAMOUNT = ObjectDescriber.GetName<IActivitySlip, decimal>(e => e.AlreadyBilledAmount);
        private static readonly string PROPERTY_LINE_JOBID = ObjectDescriber.GetName<IActivitySlip, int?>(e => e.JobId);
        private static readonly string PROPERTY_HourlyWagesPayrollCategoryId = ObjectDescriber.GetName<IActivitySlip, int?>(e => e.HourlySalaryPayrollCategoryId);
        #endregion

        /// <summary>
        /// Rules are appended in the order written and grouped by property, with the checks that
        /// concern payroll history added last.
        /// </summary>
        public ActivitySlipRuleCollection()
        {
            // Three separate rules on the identifier, so too long, leading space and trailing
            // space each produce their own error; no length limit is passed in this call.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACTIVITYSLIP_IDENTIFIER, "Maximum number of characters for ActivitySlip ID", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_ACTIVITYSLIP_IDENTIFIER, "ActivitySlip ID cannot contain leading spaces.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_ACTIVITYSLIP_IDENTIFIER, "ActivitySlip ID cannot contain trailing spaces.", RuleType.ServiceLevel));

            // CardIdExists and CustomerNameRequired are both keyed to CustomerId, so either
            // failure is attached to the customer field rather than to the employee.
            Add(new BusinessRule(ActivitySlipValidation.CardIdExists, Severity.Error,
                PROPERTY_ACTIVITYSLIP_CUSTOMERID, "Line Job does not exist.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.CustomerNameRequired, Severity.Error,
                PROPERTY_ACTIVITYSLIP_CUSTOMERID, "Customer can't be blank.", RuleType.ServiceLevel));
            // The employee is held as ProviderCardId, a non-nullable int, and the required check
            // for it is keyed there.
            Add(new BusinessRule(ActivitySlipValidation.CardIdRequired, Severity.Error,
                PROPERTY_ACTIVITYSLIP_PROVIDERCARDID, "Employee can't be blank.", RuleType.ServiceLevel));

            // Existence and required checks on ActivityId are registered as separate rules, so
            // each can add its own entry for the same field.
            Add(new BusinessRule(ActivitySlipValidation.ActivityIdExists, Severity.Error,
                PROPERTY_ACTIVITYSLIP_ACTIVITYID, "Line Job does not exist.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.ActivityNameRequired, Severity.Error,
                PROPERTY_ACTIVITYSLIP_ACTIVITYID, "Activity can't be blank.", RuleType.ServiceLevel));

            // JobId is nullable and only an existence rule is registered for it here, so nothing
            // in this collection makes a job required.
            Add(new BusinessRule(ActivitySlipValidation.JobIdExists, Severity.Error,
                PROPERTY_LINE_JOBID, "Line Job does not exist.", RuleType.ServiceLevel));

            // Unit, Rate and the four adjustment and billed fields each get the same trio of min,
            // max and precision rules. No bound or scale is passed in these calls, so the figures
            // in the messages are text only. Editing a message changes no limit.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ACTIVITYSLIP_UNIT,
                                  "ActivitySlip Unit should not be less than 0.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ACTIVITYSLIP_UNIT,
                                  "ActivitySlip Unit should not be more than 9,999,999,999,9.99.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ACTIVITYSLIP_UNIT,
                                  "ActivitySlip Unit precision incorrect.", RuleType.ServiceLevel));


            // Rate repeats the Unit trio with its own messages, and the two count fields below
            // follow the same pattern.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ACTIVITYSLIP_RATE,
                                   "ActivitySlip Rate should not be less than 0.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ACTIVITYSLIP_RATE,
                                  "ActivitySlip Rate should not be more than 9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ACTIVITYSLIP_RATE,
                                  "ActivitySlip Rate precision incorrect.", RuleType.ServiceLevel));


            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ADJUSTMENTCOUNT,
                                   "ActivitySlip AdjustmentCount should not be less than 0.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ADJUSTMENTCOUNT,
                                  "ActivitySlip AdjustmentCount should not be more than 9,999,999,999,999.999999.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ADJUSTMENTCOUNT,
                                  "ActivitySlip AdjustmentCount precision incorrect.", RuleType.ServiceLevel));


            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ALREADYBILLEDCOUNT,
                                   "ActivitySlip AlreadyBilledCount should not be less than 0.", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ALREADYBILLEDCOUNT,
                                  "ActivitySlip AlreadyBilledCount should not be more than 9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ALREADYBILLEDCOUNT,
                                  "ActivitySlip AlreadyBilledCount precision incorrect.", RuleType.ServiceLevel));

            // For the two amount fields the messages state a negative lower bound, while the count
            // messages state zero, yet the same DecimalMinValue function is passed for all of
            // them.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ADJUSTMENTAMOUNT,
                                   "ActivitySlip AdjustmentAmount should not be less than -9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ADJUSTMENTAMOUNT,
                                  "ActivitySlip AdjustmentAmount should not be more than 9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ADJUSTMENTAMOUNT,
                                  "ActivitySlip AdjustmentAmount precision incorrect.", RuleType.ServiceLevel));


            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ALREADYBILLEDAMOUNT,
                                   "ActivitySlip AlreadyBilledAmount should not be less than -9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_ALREADYBILLEDAMOUNT,
                                  "ActivitySlip AlreadyBilledAmount should not be more than 9,999,999,999,999.999999", RuleType.ServiceLevel));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_ALREADYBILLEDAMOUNT,
                                  "ActivitySlip AlreadyBilledAmount precision incorrect.", RuleType.ServiceLevel));

            // Notes gets only a length rule, so no rule in this collection requires a note to be
            // present.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACTIVITYSLIP_NOTES, "Maximum number of characters for ActivitySlip Notes", RuleType.ServiceLevel));

            // Keyed to the payroll category field, so this error appears on that field when its
            // message condition applies: the category changed on a record already used on a
            // paycheque.
            Add(new BusinessRule(ActivitySlipValidation.PayrollCategoryAlreadyUsedOnPaycheque, Severity.Error, PROPERTY_ACTIVITYSLIP_PAYROLLCATEGORY, "The payroll category cannot be changed because the timesheet record have been used on a paycheque.", RuleType.ServiceLevel));

            // Of the three checks on changes after payroll is processed, only the activity change
            // is an Error. The unit and job changes are registered with Severity.Warning instead.
            Add(new BusinessRule(ActivitySlipValidation.ActivityChangeAfterPayrollProcessed, Severity.Error, PROPERTY_ACTIVITYSLIP_ACTIVITYID, "Can not change hourly to non-hourly activity aftre Payroll Processed.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.UnitChangeAfterPayrollProcessed, Severity.Warning, PROPERTY_ACTIVITYSLIP_UNIT, "Unit change will not effect aftre Payroll Processed.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.JobChangeAfterPayrollProcessed, Severity.Warning, PROPERTY_LINE_JOBID, "Job change will not effect aftre Payroll Processed.", RuleType.ServiceLevel));
            // Three separate Error rules on the hourly wages category follow, checking existence,
            // hourly type and the link to the employee's standard pay, per their messages; each
            // failure gets its own entry.
            Add(new BusinessRule(ActivitySlipValidation.ValidateHourlyWagesPayrollCategoryExists, Severity.Error, PROPERTY_HourlyWagesPayrollCategoryId, "Hourly Wages payroll category does not exist.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.ValidateWagesPayrollCategoryIsHourlyWages, Severity.Error, PROPERTY_HourlyWagesPayrollCategoryId, "Wages payroll category is not hourly.", RuleType.ServiceLevel));
            Add(new BusinessRule(ActivitySlipValidation.ValidateWagesPayrollCategoryIsLinkedToEmployeePayrollDetails, Severity.Error, PROPERTY_HourlyWagesPayrollCategoryId, "Wages payroll category is not linked to employee standard pay.", RuleType.ServiceLevel));
            // Keyed to ProviderCardId, the same property as the employee required rule, so both
            // failures attach to the employee field.
            Add(new BusinessRule(ActivitySlipValidation.ValidateEmployeeNotChanged, Severity.Error, PROPERTY_ACTIVITYSLIP_PROVIDERCARDID, "Cannot change employee on existing activity slip", RuleType.ServiceLevel));
            // ActivityId now carries four rules: existence, required, change after payroll and
            // this hourly-type check.
            Add(new BusinessRule(ActivitySlipValidation.ValidateActivityTypeIsHourlyForTimesheetActivitySlip, Severity.Error, PROPERTY_ACTIVITYSLIP_ACTIVITYID, "Only activity of 'Type: Hourly' can be used", RuleType.ServiceLevel));
        }
    }
}
