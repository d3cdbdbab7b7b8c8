/*
 * Assembles the rule set for payroll settings, with the constructor flag deciding whether the
 * withholding payer number format check is included. Range checks on the current year, net pay
 * rounding and work-week hours come as min/max pairs from the common rules; then come existence
 * checks for the active state payroll tax record, the default superannuation fund and six default
 * payroll categories. Every rule is error severity and keys its message to a property name held in
 * a static field.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayrollSettingsRuleCollection : RuleCollection<IPayrollSettings>
    {
        /// <summary>
        /// Each name is resolved once from a lambda whose second type argument matches the
        /// property's type: int for the year, rounding and category ids, decimal for hours, int?
        /// for the fund and state tax record, string for the payer number.
        /// </summary>
        private static readonly string PROPERTY_CURRENT_YEAR = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.CurrentYear);
        private static readonly string PROPERTY_ROUND_NET_PAY = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.RoundNetPay);
        private static readonly string PROPERTY_HOURS_IN_WORK_WEEK = ObjectDescriber.GetName<IPayrollSettings, decimal>(e => e.HoursInWorkWeek);
        private static readonly string PROPERTY_DEFAULT_SUPERANNUATION_FUNDID = ObjectDescriber.GetName<IPayrollSettings, int?>(e => e.DefaultSuperannuationFundId);
        private static readonly string PROPERTY_DEFAULT_SALARY_WAGESPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultSalaryWagesPayrollCategoryId);
        private static readonly string PROPERTY_DEFAULT_HOURLY_WAGESPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultHourlyWagesPayrollCategoryId);
        private static readonly string PROPERTY_DEFAULT_GROSS_WAGESPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultGrossWagesPayrollCategoryId);
        private static readonly string PROPERTY_DEFAULT_GROSS_HOURSPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultGrossHoursPayrollCategoryId);
        private static readonly string PROPERTY_DEFAULT_FEDERAL_WAGESPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultFederalWagesPayrollCategoryId);
        private static readonly string PROPERTY_DEFAULT_FEDERAL_HOURSPCID = ObjectDescriber.GetName<IPayrollSettings, int>(e => e.DefaultFederalHoursPayrollCategoryId);
        private static readonly string PROPERTY_WITHOLDING_PAYER_NUMBER = ObjectDescriber.GetName<IPayrollSettings, string>(e => e.WithholdingPayerNumber);

        private static readonly string PROPERTY_ACTIVE_STATE_PAYROLL_TAX_RECID = ObjectDescriber.GetName<IPayrollSettings, int?>(e => e.ActiveStatePayrollTaxRecordId);

        /// <summary>
        /// The flag defaults to false, so a plain new PayrollSettingsRuleCollection() yields all 15
        /// rules; passing true leaves out only the payer number rule, giving 14.
        /// </summary>
        public PayrollSettingsRuleCollection(bool isCloseAYearPairollFlow = false)
        {
            // Minimum and maximum are separate rules sharing one message, so either bound failing
            // reports "Current Year Invalid" and the message alone does not say which limit was
            // crossed.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_CURRENT_YEAR, "Current Year Invalid", RuleType.Default));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_CURRENT_YEAR, "Current Year Invalid", RuleType.Default));

            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_ROUND_NET_PAY, "Round Net Pay Invalid", RuleType.Default));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_ROUND_NET_PAY, "Round Net Pay Invalid", RuleType.Default));

            // Hours use the decimal variants of the range rules because the property is a decimal,
            // unlike the integer pairs above.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_HOURS_IN_WORK_WEEK, "Hours In Work Week Invalid", RuleType.Default));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_HOURS_IN_WORK_WEEK, "Hours In Work Week Invalid", RuleType.Default));

            // Only the close-a-year flow leaves the payer number format unchecked; every other
            // rule is registered in both modes.
            if (!isCloseAYearPairollFlow)
            {
                Add(new BusinessRule(PayrollSettingsValidation.PayerNumberRegexMatch, Severity.Error, PROPERTY_WITHOLDING_PAYER_NUMBER, "Witholding Payer Number Invalid", RuleType.Default));
            }

            // Existence checks from here on each report on one reference id; the active state tax
            // record and default super fund ids are nullable, while the six payroll category ids
            // are plain int.
            Add(new BusinessRule(PayrollSettingsValidation.ValidateActiveStatePayrollExist, Severity.Error, PROPERTY_ACTIVE_STATE_PAYROLL_TAX_RECID, "Active State Payroll Tax Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultSuperFundExist, Severity.Error, PROPERTY_DEFAULT_SUPERANNUATION_FUNDID, "Superfund Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultSalaryWagesExist, Severity.Error, PROPERTY_DEFAULT_SALARY_WAGESPCID, "Default Salary Wages Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultHourlyWagesExist, Severity.Error, PROPERTY_DEFAULT_HOURLY_WAGESPCID, "Default Hourly Wages Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultGrossWagesExist, Severity.Error, PROPERTY_DEFAULT_GROSS_WAGESPCID, "Default Gross Wages Invalid", RuleType.Default));
            // Gross and federal categories come in wages and hours pairs, each with its own
            // property name and message, so a failure points at the exact default involved.
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultGrossHourlyExist, Severity.Error, PROPERTY_DEFAULT_GROSS_HOURSPCID, "Default Gross Hourly Wages Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultFederalWagesExist, Severity.Error, PROPERTY_DEFAULT_FEDERAL_WAGESPCID, "Default Federal Wages Invalid", RuleType.Default));
            Add(new BusinessRule(PayrollSettingsValidation.ValidateDefaultFederalHourlyExist, Severity.Error, PROPERTY_DEFAULT_FEDERAL_HOURSPCID, "Default Federal Hourly Wages Invalid", RuleType.Default));
        }
    }
}
