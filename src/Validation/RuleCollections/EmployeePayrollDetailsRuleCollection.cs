/*
 * Builds the list of validation rules that an employee's payroll details must pass. Each static
 * field holds the name of one property of the details, read from a lambda over that property. The
 * constructor pairs each name with a check, a severity and a message. A check is either a specific
 * method from EmployeePayrollDetailsValidation or a generic rule from the common business rules.
 * This class only adds rules to its RuleCollection base and runs none itself. Many properties get
 * more than one rule, so one bad value can fail several of them.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using System;
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using Core;
    using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;

    using VALNEVIK.Huxley.IAPI.Business.PayrollAU;
    using VALNEVIK.Huxley.IAPI.Business.PayrollAU.UIDCards;
    using VALNEVIK.Huxley.IAPI.Service.PayrollAU;
    using VALNEVIK.Huxley.IAPI.Service.PayrollAU.UIDCards;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Utilities.Reflection;

    using Validation.EntityValidation;
    using CommonRules = ValidationFramework.CommonBusinessRules;

    /// <summary>
    /// Employee payroll details rule collection
    /// </summary>
    public class EmployeePayrollDetailsRuleCollection : RuleCollection<IEmployeePayrollDetails>
    {
        /// <summary>
        /// The Employee Id property name
        /// </summary>
        private static readonly string PROPERTY_EMPLOYEEID = ObjectDescriber.GetName<IEmployeePayrollDetails, int>(e => e.EmployeeId);

        /// <summary>
        /// Name of the Standard Pay line list, the property that the three Standard Pay rules in
        /// the constructor report against.
        /// </summary>
        private static readonly string PROPERTY_STANDARD_PAY = ObjectDescriber.GetName<IEmployeePayrollDetails, IList<IEmployeePayrollDetailsLineBase>>(e => e.StandardPay);

        /// <summary>
        /// The payroll wage expense account
        /// </summary>
        private static readonly string PROPERTY_WAGE_EXPENSE_ACCOUNTID = ObjectDescriber.GetName<IEmployeePayrollDetails, int>(e => e.WagesExpenseAccountId);

        /// <summary>
        /// The gender property name
        /// </summary>
        private static readonly string PROPERTY_EMPLOYEE_GENDER = ObjectDescriber.GetName<IEmployeePayrollDetails, Gender>(e => e.EmployeeGender);
        
        /// <summary>
        /// The employement type property name
        /// </summary>
        private static readonly string PROPERTY_EMPLOYMENT_BASIS = ObjectDescriber.GetName<IEmployeePayrollDetails, EmploymentType>(e => e.EmploymentBasis);

        /// <summary>
        /// The employement category property name
        /// </summary>
        private static readonly string PROPERTY_EMPLOYMENT_CATEGORY = ObjectDescriber.GetName<IEmployeePayrollDetails, EmploymentCategory>(e => e.EmploymentCategory);

        /// <summary>
        /// The employement status property name
        /// </summary>
        private static readonly string PROPERTY_EMPLOYMENT_STATUS = ObjectDescriber.GetName<IEmployeePayrollDetails, EmploymentStatus>(e => e.Status);

        /// <summary>
        /// The payslip delivery property name
        /// </summary>
        private static readonly string PROPERTY_PAYSLIP_DELIVERY = ObjectDescriber.GetName<IEmployeePayrollDetails, PaySlipDeliveryOptions>(e => e.PaySlipDelivery);

        /// <summary>
        /// The payslip email property name
        /// </summary>
        private static readonly string PROPERTY_PAYSLIP_EMAIL = ObjectDescriber.GetName<IEmployeePayrollDetails, string>(e => e.PaySlipEmail);

        /// <summary>
        /// The employee pay basis
        /// </summary>
        private static readonly string PROPERTY_PAY_BASIS = ObjectDescriber.GetName<IEmployeePayrollDetails, EmployeePayBasis>(e => e.PayBasis);

        /// <summary>
        /// The employee pay frequency
        /// </summary>
        private static readonly string PROPERTY_PAY_FREQUENCY = ObjectDescriber.GetName<IEmployeePayrollDetails, FrequencyOfPay>(e => e.PayFrequency);

        /// <summary>
        /// The weekly pay period hours property name
        /// </summary>
        private static readonly string PROPERTY_WEEKLY_PAYPERIOD_HOURS = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.WeeklyPayPeriodHours);

        /// <summary>
        /// The hourly rate
        /// </summary>
        private static readonly string PROPERTY_HOURLY_RATE = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.HourlyRate);

        /// <summary>
        /// The billing rate
        /// </summary>
        private static readonly string PROPERTY_BILLING_RATE = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.BillingRate);

        /// <summary>
        /// The cost per hour
        /// </summary>
        private static readonly string PROPERTY_COST_PER_HOUR = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.CostPerHour);

        /// <summary>
        /// The tax table id
        /// </summary>
        private static readonly string PROPERTY_TAXTABLE_ID = ObjectDescriber.GetName<IEmployeePayrollDetails, int?>(e => e.TaxTableId);

        /// <summary>
        /// The employee withholding variation rate
        /// </summary>
        private static readonly string PROPERTY_WITHHOLDING_VARIATION_RATE = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.WithholdingVariationRate);
        
        /// <summary>
        /// The superannuation fund membership number
        /// </summary>
        private static readonly string PROPERTY_SUPER_MEMBERSHIP_NUMBER = ObjectDescriber.GetName<IEmployeePayrollDetails, string>(e => e.SuperannuationFundMembershipNumber);

        /// <summary>
        /// The employee tax file number
        /// </summary>
        private static readonly string PROPERTY_TAXFILE_NUMBER = ObjectDescriber.GetName<IEmployeePayrollDetails, string>(e => e.TaxFileNumber);

        /// <summary>
        /// The employee CategoryId
        /// </summary>
        private static readonly string PROPERTY_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePayrollDetails, int?>(e => e.CategoryId);

        /// <summary>
        /// Termination date
        /// </summary>
        private static readonly string PROPERTY_TERMINATION_DATE = ObjectDescriber.GetName<IEmployeePayrollDetails, DateTime?>(e => e.TerminationDate);

        /// <summary>
        /// Employment classification id
        /// </summary>
        private static readonly string PROPERTY_EMPLOYMENT_CLASSIFICATION_ID = ObjectDescriber.GetName<IEmployeePayrollDetails, int?>(e => e.EmploymentClassificationId);
        
        /// <summary>
        /// Superannuation fund id
        /// </summary>
        private static readonly string PROPERTY_SUPERANNUATIONFUNDID = ObjectDescriber.GetName<IEmployeePayrollDetails, int?>(e => e.SuperannuationFundId);

        /// <summary>
        /// Employement annual salary
        /// </summary>
        private static readonly string PROPERTY_ANNUAL_SALARY = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.AnnualSalary);

        /// <summary>
        /// Employee accrual
        /// </summary>
        private static readonly string PROPERTY_ENTITLEMENTS_ACCRUAL = ObjectDescriber.GetName<IEmployeePayrollDetails, IList<IEmployeePayrollDetailsEntitlementAccrual>>(e => e.EntitlementAccruals);

		/// <summary>
		/// Total rebates property name
		/// </summary>
		private static readonly string PROPERTY_TOTAL_REBATES = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.TotalRebates);
		
		/// <summary>
		/// Extra tax property name
		/// </summary>
		private static readonly string PROPERTY_EXTRA_TAX = ObjectDescriber.GetName<IEmployeePayrollDetails, decimal>(e => e.ExtraTax);

        /// <summary>
        /// Origin country
        /// </summary>
        private static readonly string PROPERTY_ORIGIN_COUNTRY = ObjectDescriber.GetName<IEmployeePayrollDetails, string>(e => e.OriginCountry);

        /// <summary>
        /// Income stream property name
        /// </summary>
        private static readonly string PROPERTY_INCOME_STREAM = ObjectDescriber.GetName<IEmployeePayrollDetails, IncomeStreamOptions?>(e => e.IncomeStream);
		
		/// <summary>
		/// Initializes a new instance of the <see cref="EmployeePayrollDetailsRuleCollection" /> class.
		/// </summary>
		/// <param name="companyFile">The company file</param>
		public EmployeePayrollDetailsRuleCollection(ICompanyFile companyFile)
		{ 
            // Both employee rules report against the employee id. The first needs the referenced
            // employee to exist. The second rejects details for an employee who already has a set.
            // Like most rules here they are Critical, which sets them apart from the few Warning
            // rules.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateEmployeeExists, Severity.Critical, PROPERTY_EMPLOYEEID, "Valid Employee does not exist."));
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateOnePerEmployee, Severity.Critical, PROPERTY_EMPLOYEEID, "Details for Employee already exists"));
            // The account class check is only a Warning, while existence and postability of the
            // same account are Critical. A wrong account class is therefore reported at a lower
            // severity than a missing or non-postable account, though all three report against the
            // wage expense account id.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateAccountIsExpenseOrCostOfSales, Severity.Warning, PROPERTY_WAGE_EXPENSE_ACCOUNTID, "Wages payroll category account id should be Expense or COS"));
            // Accruals are checked as one list, so a payroll category repeated across accrual
            // lines is reported against the whole accrual list rather than against a single line.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateOneAccrualPerEntitlementPayrollCategory, Severity.Critical, PROPERTY_ENTITLEMENTS_ACCRUAL, "Multiple entitlement accruals for the same payroll category eixst."));
            // Existence and postability are kept as two rules, so each failure carries its own
            // message under the same property.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateWagesExpenseAccountIdExists, Severity.Critical, PROPERTY_WAGE_EXPENSE_ACCOUNTID, "Valid Wage Expense Account Category does not exist."));
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateWagesExpenseAccountIdIsPostable, Severity.Critical, PROPERTY_WAGE_EXPENSE_ACCOUNTID, "Wage Expense Account Category is not postable."));
            // Standard Pay is split into three checks: an empty list, payroll categories that
            // repeat, and lump sum E under STP Phase 2. All three name the same property, so their
            // messages are what tell the failures apart.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.HasSystemWagesPayrollCategoryLines, Severity.Critical, PROPERTY_STANDARD_PAY, "Standard Pay must have lines."));
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.StandardPayPayrollCategoryUnique, Severity.Critical, PROPERTY_STANDARD_PAY, "Standard Pay list invalid."));
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateLumpSumEForSTPPhase2, Severity.Critical, PROPERTY_STANDARD_PAY, "Lump sum E is not valid in STP Phase 2."));
            // Only the termination date is named as the failing property, even though the message
            // ties it to the start date as well.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateTerminationDate, Severity.Critical, PROPERTY_TERMINATION_DATE, "Termination Date must be later than the Start Date."));
            // Both foreign key ids are nullable. What a null id yields is decided inside the two
            // validation methods, not here.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateEmploymentClassificationExist, Severity.Critical, PROPERTY_EMPLOYMENT_CLASSIFICATION_ID, "Employment Classification foreign key must exist."));
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateSuperannuationFundExist, Severity.Critical, PROPERTY_SUPERANNUATIONFUNDID, "Superannuation Fund foreign key must exist."));
            
            // Employment basis gets this specific check and also the generic range pair added
            // below, each with its own message. An out-of-range basis can therefore fail more than
            // one rule.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateEmploymentBasis, Severity.Critical, PROPERTY_EMPLOYMENT_BASIS, "Employment Basis is not valid"));
			
			// The generic integer rules receive only the property name, so the bounds they test
			// are not set in this collection. Min and max share one message, so a value outside
			// either end reads the same.
			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_EMPLOYEE_GENDER, "Gender is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_EMPLOYEE_GENDER, "Gender is not valid."));
			
			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_EMPLOYMENT_BASIS, "Employment basis is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_EMPLOYMENT_BASIS, "Employment basis is not valid."));
			
			// Category, status, payslip delivery, pay basis and pay frequency repeat the same min
			// and max pairing used for gender, each with one shared message per property.
			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_EMPLOYMENT_CATEGORY, "Employment category is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_EMPLOYMENT_CATEGORY, "Employment category is not valid."));

			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_EMPLOYMENT_STATUS, "Employment status is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_EMPLOYMENT_STATUS, "Employment status is not valid."));
			
			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_PAYSLIP_DELIVERY, "Payslip delivery value is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_PAYSLIP_DELIVERY, "Payslip delivery value is not valid."));
			
			// The payslip email has three rules: pattern, presence and length. Presence uses a
			// payroll-specific method, HasPaySlipEmail, rather than a generic rule. Whether an
			// email is needed is therefore decided there and not by the pattern check.
			this.Add(new BusinessRule(CommonRules.RegularExpressionMatch, Severity.Critical, PROPERTY_PAYSLIP_EMAIL, "Payslip e-mail id is not valid."));
			this.Add(new BusinessRule(EmployeePayrollDetailsValidation.HasPaySlipEmail, Severity.Critical, PROPERTY_PAYSLIP_EMAIL, "Payslip e-mail id required."));
			// No length is passed in this call, so the limit the rule applies is not visible in
			// this collection.
			this.Add(new BusinessRule(CommonRules.StringMaxLength, Severity.Critical, PROPERTY_PAYSLIP_EMAIL, "Payslip e-mail id exceeds maximum length."));

			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_PAY_BASIS, "Pay basis value is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_PAY_BASIS, "Pay basis value is not valid."));
			
			this.Add(new BusinessRule(CommonRules.IntegerMinValue, Severity.Critical, PROPERTY_PAY_FREQUENCY, "Pay frequency value is not valid."));
			this.Add(new BusinessRule(CommonRules.IntegerMaxValue, Severity.Critical, PROPERTY_PAY_FREQUENCY, "Pay frequency value is not valid."));

			// Weekly pay period hours have a lower bound, a precision check and an upper bound.
			// The two bounds come from specific methods, while precision uses the generic rule.
			this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateMinimumPayPeriodHours, Severity.Critical, PROPERTY_WEEKLY_PAYPERIOD_HOURS, "Pay period hours should be at least 0.001."));
			this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_WEEKLY_PAYPERIOD_HOURS, "Pay period hours should have a precision of 2."));
			this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateMaximumPayPeriodHours, Severity.Critical, PROPERTY_WEEKLY_PAYPERIOD_HOURS, "Maximum Pay Period Hours exceeded."));
			
			// The hourly rate must not be negative, and per its message it is held to four decimal
			// places. Annual salary below is held to two.
			this.Add(new BusinessRule(CommonRules.DecimalMinValue, Severity.Critical, PROPERTY_HOURLY_RATE, "Hourly rate should be greater than or equal to 0."));
			this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_HOURLY_RATE, "Hourly rate precision is 4."));

			// Billing rate and cost per hour get only a lower bound of zero. No precision rule is
			// added for either.
			this.Add(new BusinessRule(CommonRules.DecimalMinValue, Severity.Critical, PROPERTY_BILLING_RATE, "Billing rate should be greater than or equal to 0."));
			this.Add(new BusinessRule(CommonRules.DecimalMinValue, Severity.Critical, PROPERTY_COST_PER_HOUR, "Cost per hour should be greater than or equal to 0."));
			// The withholding variation rate has a floor of zero and a ceiling whose message calls
			// it 100%. Its precision rule is added further down. All three report against the same
			// property.
			this.Add(new BusinessRule(CommonRules.DecimalMinValue, Severity.Critical, PROPERTY_WITHHOLDING_VARIATION_RATE, "Witholding variation rate should be greater than or equal to 0."));
			this.Add(new BusinessRule(CommonRules.DecimalMaxValue, Severity.Critical, PROPERTY_WITHHOLDING_VARIATION_RATE, "Witholding variation rate should not be greater than 100%."));

			// Only length is checked for the membership number, yet the message says the number is
			// not valid. A number that is too long therefore surfaces as an invalid one.
			this.Add(new BusinessRule(CommonRules.StringMaxLength, Severity.Critical, PROPERTY_SUPER_MEMBERSHIP_NUMBER, "Membership number is not valid."));

			// This overload also passes default(RuleType), the TaxFileNumberInvalid code and a
			// false flag. It is the only rule here that supplies a validation code, which gives a
			// failed TFN pattern a code beyond its message text.
			this.Add(new BusinessRule(CommonRules.RegularExpressionMatch, Severity.Critical, PROPERTY_TAXFILE_NUMBER, "Tax file number entered is invalid.", default(RuleType), ValidationCodes.TaxFileNumberInvalid, false));
			// ValidateTfn is a Warning, unlike the Critical pattern rule above. A number that
			// matches the pattern but fails this check is reported at the lower severity.
			this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateTfn, Severity.Warning, PROPERTY_TAXFILE_NUMBER, "The tax file number is invalid."));

			// The category id uses the shared category check rather than a payroll-specific one,
			// and it is the only rule on that nullable id.
			this.Add(new BusinessRule(CommonRules.CategoryIdExists, Severity.Critical, PROPERTY_CATEGORY_ID, "Category no longer exists"));

			// Annual salary gets a non-negative floor and a two-place precision rule, the same
			// pairing used for the hourly rate apart from the number of places.
			this.Add(new BusinessRule(CommonRules.DecimalMinValue, Severity.Critical, PROPERTY_ANNUAL_SALARY, "Annual salary should be greater than or equal to 0."));
			this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_ANNUAL_SALARY, "Annual salary should be rounded to 2 decimal places."));

            // The tax table id is nullable, and this specific method is the only rule registered
            // against it.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateTaxTableRequireExist, Severity.Critical, PROPERTY_TAXTABLE_ID, "Valid Tax Table does not exist."));
            // This precision rule belongs to the withholding variation rate, whose floor and
            // ceiling were added earlier. All three rules still report against the same property.
            this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_WITHHOLDING_VARIATION_RATE, "Witholding variation rate should not be greater than 4 decimal places."));
			
			// Total rebates and extra tax get only precision rules and no bounds, so negative
			// amounts are not rejected by this collection.
			this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_TOTAL_REBATES, "Total rebates should not be greater than 2 decimal places."));
			this.Add(new BusinessRule(CommonRules.DecimalPrecision, Severity.Critical, PROPERTY_EXTRA_TAX, "Extra tax should not be greater than 2 decimal places."));

            // The 255 in the message is text only, because no limit is passed in this call. The
            // message has to be kept in step with whatever limit the generic rule applies.
            this.Add(new BusinessRule(CommonRules.StringMaxLength, Severity.Critical, PROPERTY_ORIGIN_COUNTRY, "Origin country should not be greater than 255."));
            // Length and recognition are separate rules, so a value that is too long and also
            // unrecognised fails both.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateOriginCountry,Severity.Critical, PROPERTY_ORIGIN_COUNTRY,"OriginCountry must be a recognised country name or country code."));

            // The allowed income streams appear only in the message text, and the check itself is
            // inside ValidateIncomeStream. A change to the allowed set needs both updated. The
            // property is nullable, so how a missing value is treated is also decided in that
            // method.
            this.Add(new BusinessRule(EmployeePayrollDetailsValidation.ValidateIncomeStream,Severity.Critical, PROPERTY_INCOME_STREAM,"IncomeStream value is not in the allow list. Allowed values: SalaryAndWages, CloselyHeldPayees, WorkingHolidayMaker, LabourHire, SeasonalWorkerProgram."));
		}
	}
}
