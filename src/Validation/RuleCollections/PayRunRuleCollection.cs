/*
 * Builds the validation rules for a pay run. The constructor registers one BusinessRule per check,
 * and each rule pairs a handler, a severity, an IPayRun property name and message text. The
 * property names come from ObjectDescriber.GetName over a lambda that selects the property. They
 * are held in readonly field initializers, which run before the constructor body, so every Add
 * call below can use them. The payment date gets the most checks: basic validity first, then
 * lock-date, fiscal-year, payroll-year and conversion-date limits. Rules for the pay period dates,
 * the two decimal periods, the employee and the timesheet lines follow.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    public class PayRunRuleCollection : RuleCollection<IPayRun>
    {
        /// <summary>
        /// These are instance fields rather than static ones, so each new collection resolves the
        /// names again. Each GetName type argument must match the selected property's type:
        /// DateTime here, then decimal, IList and int? below.
        /// </summary>
        private readonly string PROPERTY_PAYMENT_DATE = ObjectDescriber.GetName<IPayRun, System.DateTime>(e => e.PaymentDate);
        private readonly string PROPERTY_PAY_PERIOD_START = ObjectDescriber.GetName<IPayRun, System.DateTime>(e => e.PayPeriodStart);
        private readonly string PROPERTY_PAY_PERIOD_END = ObjectDescriber.GetName<IPayRun, System.DateTime>(e => e.PayPeriodEnd);
        private readonly string PROPERTY_StandardPayPeriod = ObjectDescriber.GetName<IPayRun, decimal>(e => e.StandardPayPeriod);
        private readonly string PROPERTY_LeaveInAdvancePeriod = ObjectDescriber.GetName<IPayRun, decimal>(e => e.LeaveInAdvancePeriod);
        /// <summary>
        /// Holds the name of the Lines property, which the duplicate employee and start date rule
        /// at the end reports against.
        /// </summary>
        private readonly string PROPERTY_TimeSheetSelection = ObjectDescriber.GetName<IPayRun, System.Collections.Generic.IList<IPayRunTimesheetSelection>>(e => e.Lines);
        private readonly string _propertyEmployeeId = ObjectDescriber.GetName<IPayRun, int?>(e => e.EmployeeId);

        public PayRunRuleCollection()
        {
            // The generic validity check comes first among the payment date rules. The same
            // CommonBusinessRules handler is reused below for both pay period dates, each with its
            // own message.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DateTimeInvalid,
                severity: Severity.Error,
                propertyName: PROPERTY_PAYMENT_DATE,
                messageTemplate: "Invalid Payment Date"));

            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidatePaymentDateInLockPeriod,
                severity: Severity.Error,
                propertyName: PROPERTY_PAYMENT_DATE,
                messageTemplate: "You may not enter payments dated in the lock date."));

            // This is the only warning in this collection and the only rule here that sets
            // allowSaveToContinue, unlike the errors around it.
            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidatePaymentDateBeforeFinancialYear,
                severity: Severity.Warning,
                propertyName: PROPERTY_PAYMENT_DATE,
                messageTemplate: "You may not enter payments before the beginning of your fiscal year.",
                allowSaveToContinue: true));

            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidateCurrentPayrollYear,
                severity: Severity.Error,
                propertyName: PROPERTY_PAYMENT_DATE,
                messageTemplate: "You may only enter paycheques for your current and previous payroll years."));

            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidatePaymentDateBeforeConversionMonth,
                severity: Severity.Error,
                propertyName: PROPERTY_PAYMENT_DATE,
                messageTemplate: "You may not enter payments before your conversion date."));

            // Reported against EmployeeId, which is a nullable int, so ValidateEmployeeExists
            // decides how a null id is treated.
            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidateEmployeeExists,
                severity: Severity.Error,
                propertyName: _propertyEmployeeId,
                messageTemplate: "The selected employee does not exist."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DateTimeInvalid,
                severity: Severity.Error,
                propertyName: PROPERTY_PAY_PERIOD_START,
                messageTemplate: "Invalid Pay Period Start Date"));

            // The same handler and message are registered again for PayPeriodEnd below. A start
            // after the end is therefore tied to both properties, not just one.
            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidatePayPeriodEndAfterStart,
                severity: Severity.Error,
                propertyName: PROPERTY_PAY_PERIOD_START,
                messageTemplate: "Pay Period End cannot be before Pay Period Start"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DateTimeInvalid,
                severity: Severity.Error,
                propertyName: PROPERTY_PAY_PERIOD_END,
                messageTemplate: "Invalid Pay Period End Date"));

            this.Add(new BusinessRule(
                handler: PayRunValidation.ValidatePayPeriodEndAfterStart,
                severity: Severity.Error,
                propertyName: PROPERTY_PAY_PERIOD_END,
                messageTemplate: "Pay Period End cannot be before Pay Period Start"));


            // Three rules bound StandardPayPeriod. No limits are passed in these calls, so the 0,
            // 1 and precision 3 in the messages describe bounds that the handlers themselves must
            // apply. For example, by the messages 0.5 passes, while 1.2 and 0.1234 each fail one
            // rule.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_StandardPayPeriod,
                messageTemplate: "Standard Pay Period cannot be less than 0."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalMaxValue,
                severity: Severity.Error,
                propertyName: PROPERTY_StandardPayPeriod,
                messageTemplate: "Standard Pay Period cannot be greater than 1."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalPrecision,
                severity: Severity.Error,
                propertyName: PROPERTY_StandardPayPeriod,
                messageTemplate: "Standard Pay Period should have a decimal precision of 3."));

            // LeaveInAdvancePeriod gets a minimum and a precision rule but, unlike
            // StandardPayPeriod, no maximum.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_LeaveInAdvancePeriod,
                messageTemplate: "Leave In Advance Period cannot be less than 0."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalPrecision,
                severity: Severity.Error,
                propertyName: PROPERTY_LeaveInAdvancePeriod,
                messageTemplate: "Leave In Advance Period should have a decimal precision of 3."));

            // Checks the Lines list as a whole. By its message, it fails when two lines share the
            // same employee ID and start date.
            this.Add(new BusinessRule(
                handler: PayRunValidation.TimeSheetLinesHaveUniqueEmployeeAndDateStart,
                severity: Severity.Error,
                propertyName: PROPERTY_TimeSheetSelection,
                messageTemplate: "Timesheet lines can not have duplicate employee ID and start date."));
        }
    }
}
