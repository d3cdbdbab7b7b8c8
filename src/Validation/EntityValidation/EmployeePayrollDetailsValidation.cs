using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Validation methods for Employee Payroll Details entity objects
    /// </summary>
    public static class EmployeePayrollDetailsValidation
    {
        #region Regular Validation

        /// <summary>
        /// Validates that standard pay list contains a line that with hourly or hourly and rest payroll category
        /// by the pay basis
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if there is at least one line of a system category or if payroll settings do not exist.</returns>
        public static bool HasSystemWagesPayrollCategoryLines(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;

            // Check business rule only if payroll settings exist
            var payrollSettings = ((ISAPIPayrollSettingsService)companyFile.Application
                .CreateService<IPayrollSettingsService>(companyFile))
                .GetPayrollSettings(args.DataSession);

            // Without payroll settings the rule always passes, whatever the standard pay lines
            // hold.
            if (payrollSettings != null)
            {
                var unitOfWork = (IUnitOfWork)args.DataSession;
                var repo = (IEmployeePayrollDetailsRepository)companyFile
                    .RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>();

                var lines = employeePayrollDetails.StandardPay;
                // Pay bases other than Salaried and Hourly are not checked and pass.
                if (employeePayrollDetails.PayBasis == EmployeePayBasis.Salaried)
                {
                    if (!repo.ContainsSalaryWagesSystemCategoryLine(unitOfWork, lines))
                    {
                        args.Result.Code = ValidationCodes.MustContainSalaryWagesPayrollCategory;
                        return false;
                    }
                }
                else if (employeePayrollDetails.PayBasis == EmployeePayBasis.Hourly)
                {
                    if (!repo.ContainsHourlyWagesSystemCategoryLine(unitOfWork, lines))
                    {
                        args.Result.Code = ValidationCodes.MustContainHourlyPayrollCategory;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates that standard pay list contains one line per payroll category (by Id).
        /// Categories are unique for standard pay list.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if Standard Pay list contains one line per category Id.</returns>
        public static bool StandardPayPayrollCategoryUnique(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var payrollCategoryIds = new List<int>();
            // The list is copied before it is walked. The order of the walk does not affect the
            // result, because only counts per id are compared.
            var copyOfLines = new List<IEmployeePayrollDetailsLineBase>(employeePayrollDetails.StandardPay.ToArray());
            for (int i = copyOfLines.Count - 1; i >= 0; i--)
            {
                IEmployeePayrollDetailsLineBase line = copyOfLines[i];
                // Looks the property up by name on the runtime type. Lines whose type has no
                // readable PayrollCategoryId are left out of the uniqueness check entirely.
                PropertyInfo propertyInfo = line.GetType().GetProperty("PayrollCategoryId");
                if (propertyInfo == null || propertyInfo.GetGetMethod() == null)
                {
                    continue;
                }

                // Convert.ToInt32 turns a null value into 0. Two lines with no category therefore
                // count as a duplicate of id 0.
                payrollCategoryIds.Add(Convert.ToInt32(propertyInfo.GetValue(line, null)));
            }

            // Fails as soon as any category id appears twice, for example ids {3, 5, 3}.
            bool isNonUnique = payrollCategoryIds
                .GroupBy(l => l)
                .Select(g => new { PayrollCategoryId = g.Key, Count = g.Count() })
                .Any(l => l.Count > 1);

            if (isNonUnique)
            {
                args.Result.Code = ValidationCodes.StandardPayNonUniquePayrollCategory;
            }

            return !isNonUnique;
        }

        /// <summary>
        /// Validate that the Expense Account (if not null) exists and its Id is correct (using IdExists).
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns></returns>
        public static bool ValidateWagesExpenseAccountIdExists(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            // The id is passed as is. The shared existence check decides how a missing id is
            // treated.
            if (!EntityValidation.EntityIdExists<ISAPIAccount>(
                args.CompanyFile, args.DataSession as IUnitOfWork, employeePayrollDetails.WagesExpenseAccountId, null))
            {
                args.Result.Code = ValidationCodes.WagesExpenseAccountNotFound;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate that the Expense Account (if passed value not null) is Postable.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns></returns>
        public static bool ValidateWagesExpenseAccountIdIsPostable(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            IAccount account =
                args.Context.GetObjectById<ISAPIAccountService, IAccount>(
                    args.DataSession, employeePayrollDetails.WagesExpenseAccountId);

            // Throw errors only if account is specified (even if non-existent),
            // else account will be considered as none
            if (account != null && !account.IsPostable)
            {
                args.Result.Code = ValidationCodes.WagesExpenseMustBePostableEntityId;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate if EmployeeId describes Employee Card
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if EmployeeId is a card of type Employee</returns>
        public static bool ValidateEmployeeExists(object businessObject, BusinessRuleArgs args)
        {
            var companyfile = (ISAPICompanyFile)args.CompanyFile;
            var details = (IEmployeePayrollDetails)businessObject;
            var cardRepo = (ICardRepository)companyfile.RepositoryFactory.GetRepository<ISAPICard>();

            if (!cardRepo.CardIsType((IUnitOfWork)args.DataSession, details.EmployeeId, CardType.Employee))
            {
                args.Result.Code = ValidationCodes.PayrollDetailsNoEmployeeCard;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate that the Tax Table, if passed value not null, exists by using Id.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if TaxTableId is valid Tax Table id</returns>
        public static bool ValidateTaxTableRequireExist(object businessObject, BusinessRuleArgs args)
        {
            // Check business rule only if payroll settings exist
            if (HasPayrollSettings(args))
            {
                IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
                // A null TaxTableId fails just like an unknown id, but only once payroll settings
                // exist.
                if (!employeePayrollDetails.TaxTableId.HasValue ||
                    !EntityValidation.EntityIdExists<ISAPITaxTable>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        employeePayrollDetails.TaxTableId.Value,
                        null))
                {
                    args.Result.Code = ValidationCodes.TaxTableNotFound;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates Minimum PayPeriodHours.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if is a valid hours</returns>
        public static bool ValidateMinimumPayPeriodHours(object businessObject, BusinessRuleArgs args)
        {
            // Check business rule only if payroll settings exist
            if (HasPayrollSettings(args))
            {
                // Zero or negative hours fail, and so does anything under 0.001. A value of 0.001
                // itself passes.
                if (((IEmployeePayrollDetails)businessObject).WeeklyPayPeriodHours < 0.001m)
                {
                    args.Result.Code = ValidationCodes.MinimumPayPeriodHours;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the service and queries settings on every call. Rules that use it do not share a
        /// cached result.
        /// </summary>
        private static bool HasPayrollSettings(BusinessRuleArgs args)
        {
            var payrollSettingsService = (ISAPIPayrollSettingsService)args.CompanyFile.Application
                .CreateService<IPayrollSettingsService>(args.CompanyFile);

            return payrollSettingsService.GetPayrollSettings(args.DataSession) != null;
        }

        /// <summary>
        /// Validates Maximum Pay Period Hour by nominated frequency of pay property.
        ///     Weekly  =   168
        ///     Fortnightly =   336
        ///     FortnightlyRDO  =   364
        ///     Monthly     =   728
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if is a valid Maximum Pay Period Hour.</returns>
        public static bool ValidateMaximumPayPeriodHours(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetail = (IEmployeePayrollDetails)businessObject;
            // Default limit for any frequency not listed below, including weekly-based ones not
            // named here.
            decimal maxHours = 218.4m;
            
            switch (employeePayrollDetail.PayFrequency)
            {
                case FrequencyOfPay.Weekly:
                    maxHours = 168.0m;
                    break;
                case FrequencyOfPay.Fortnightly:
                    maxHours = 336.0m;
                    break;
                // TwentyEightDays uses the 364-hour limit and reports the FortnightlyRdo error
                // code below. The two switches must stay in step.
                case FrequencyOfPay.TwentyEightDays:
                    maxHours = 364.0m;
                    break;
                case FrequencyOfPay.Monthly:
                    maxHours = 728.0m;
                    break;
            }

            // Equal to the limit passes. For example, 168.0 hours on a weekly frequency is valid,
            // and 168.01 is not.
            if (employeePayrollDetail.WeeklyPayPeriodHours > maxHours)
            {
                switch (employeePayrollDetail.PayFrequency)
                {
                    case FrequencyOfPay.Weekly:
                        args.Result.Code = ValidationCodes.InvalidMaximumPayPeriodHoursForWeekly;
                        break;
                    case FrequencyOfPay.Fortnightly:
                        args.Result.Code = ValidationCodes.InvalidMaximumPayPeriodHoursForFortnightly;
                        break;
                    case FrequencyOfPay.TwentyEightDays:
                        args.Result.Code = ValidationCodes.InvalidMaximumPayPeriodHoursForFortnightlyRdo;
                        break;
                    case FrequencyOfPay.Monthly:
                        args.Result.Code = ValidationCodes.InvalidMaximumPayPeriodHoursForMonthly;
                        break;
                    default:
                        args.Result.Code = ValidationCodes.InvalidMaximumPayPeriodHours;
                        break;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that a card with 'IsCategory' = true exists in any of the Manual Pay Allocations
        /// if company file preference 'RequireCategories' = true otherwise passes validation.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>Whether a category is required and there isn't one specified.</returns>
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetail = (IEmployeePayrollDetails)businessObject;
            IIntCompanyPreferences preference = args.Context.Preferences;
            // A category is demanded only when tracking is on and set to Compulsory. Otherwise a
            // missing category passes.
            if (preference.TrackCategories && preference.RequireCategory == VALNEVIK.Huxley.API.Enums.PreferencesUseCategoryTrackingAction.Compulsory)
            {
                if (!employeePayrollDetail.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.PayrollDetailCategoryRequired;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if payslip email is null
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>whether payslip email is null or not</returns>
        public static bool HasPaySlipEmail(object businessObject, BusinessRuleArgs args)
        {
            var payrollDetails = (IEmployeePayrollDetails)businessObject;
            // Only the Email and EmailAndPrint delivery options need an address. Whitespace-only
            // text counts as present.
            if ((payrollDetails.PaySlipDelivery == PaySlipDeliveryOptions.Email ||
                 payrollDetails.PaySlipDelivery == PaySlipDeliveryOptions.EmailAndPrint)
                && string.IsNullOrEmpty(payrollDetails.PaySlipEmail))
            {
                args.Result.Code = ValidationCodes.PayrollDetailPaySlipEmailNull;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that a termination date exists if start date exists otherwise a termination date cannot exist.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>Whether a termination date is required and there isn't one specified.</returns>
        public static bool ValidateTerminationDate(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollDetail = (IEmployeePayrollDetails)businessObject;
            // A termination date with no start date always fails.
            if (!employeePayrollDetail.StartDate.HasValue)
            {
                if (employeePayrollDetail.TerminationDate.HasValue)
                {
                    args.Result.Code = ValidationCodes.TerminationDateWithoutStartDate;
                    return false;
                }
            }
            if (employeePayrollDetail.StartDate.HasValue)
            {
                if (employeePayrollDetail.TerminationDate.HasValue)
                {                    
                    // Only the date parts are compared, so the same day with a later start time
                    // still passes. An equal start and termination date is valid.
                    if (employeePayrollDetail.StartDate.Value.Date > employeePayrollDetail.TerminationDate.Value.Date)
                    {
                        args.Result.Code = ValidationCodes.TerminationDateBeforeStartDate;
                        return false;
                    }
                }             
            }
            return true;
        }
        #endregion

        #region Required Rule Validation

        /// <summary>
        /// Validates that EmployeePayrollDetails SuperannuationFundId is not null 
        /// and is a valid SuperannuationFund.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if SuperannuationFundId is valid Superannuation Fund id</returns>
        public static bool ValidateSuperannuationFundExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationFund>(businessObject, args);
        }

        /// <summary>
        /// Validates that the Casual employment basis can only be selected 
        /// when the company is registered for STP Phase 2
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateEmploymentBasis(object businessObject, BusinessRuleArgs args)
        {
            // Casual basis is rejected only when the company is not registered for STP Phase 2.
            // Every other basis passes.
            if (!IsCompanyRegisterForSTP2(args.Context)
                && (businessObject as IEmployeePayrollDetails)
                .EmploymentBasis == EmploymentType.Casual)
            {
                args.Result.Code = ValidationCodes.CasualTfnWithStpEmploymentBasisNotAllowed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that Employee cannot use Lump Sum E 
        /// if Phase two is on, company want to use phase two STP.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateLumpSumEForSTPPhase2(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;
            var lines = employeePayrollDetails.StandardPay;
            var repo = (IEmployeePayrollDetailsRepository)companyFile
                .RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>();

            // The repository check runs only for registered companies, because the &&
            // short-circuits.
            if (IsCompanyRegisterForSTP2(args.Context) &&
                repo.ContainsNotTransitinedLumpSumE(unitOfWork, lines))
            {
                args.Result.Code = ValidationCodes.NotAllowStandardPayCategoryWithTransitionLumpSumE;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the STP Phase 2 registration once per validation context and caches it under a
        /// fixed key. The cache key must stay the same in the read and the write, or every rule
        /// call falls through to the property service. A missing property, or one that is not a
        /// boolean property, is cached as false.
        /// </summary>
        private static bool IsCompanyRegisterForSTP2(IValidationContext context)
        {
            object isCompanyRegisterForSTP2;

            // Validation context cache does not save in ques with BOs
            // we need to check the cache by keys to ensure performance
            if (!context.TryGetFromCache("StpPhase2Registration", out isCompanyRegisterForSTP2))
            {
                var property = context.GetService<ICompanyPropertyService>()
                    .GetProperty(VALNEVIK.Huxley.API.Enums.KnownCompanyProperty.StpPhase2Registration);
                // A null or non-boolean property is treated as not registered.
                bool value = (property as ICompanyPropertyBool)?.Value ?? default(bool);
                isCompanyRegisterForSTP2 = value;
                context.SaveInCache("StpPhase2Registration", isCompanyRegisterForSTP2);
            }
            return (bool)isCompanyRegisterForSTP2;
        }

        /// <summary>
        /// Validates that EmployeeClassificationId is not null and is a valid EmployeeClassification.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>True if EmployeeClassificationId is valid Employee Classification id</returns>
        public static bool ValidateEmploymentClassificationExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIEmploymentClassification>(businessObject, args);
        }
        #endregion


        /// <summary>
        /// Validates that newly added EmployeePayrollDetails do not already exist for employee.
        /// </summary>
        /// <param name="businessObject">The instance of <see cref="EmployeePayrollDetails"/>.</param>
        /// <param name="args">The business rule arguments.</param>
        /// <returns>False if employee payrolldetails already exist for the employee.</returns>
        public static bool ValidateOnePerEmployee(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var dataSession = (IUnitOfWork)args.DataSession;
            var repo =
                (IEmployeePayrollDetailsRepository)companyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>();

            // Only new records are checked, so editing an existing record never trips this rule.
            if (employeePayrollDetails.IsNew
                && repo.GetEmployeePayrollDetailsByEmployee(dataSession, employeePayrollDetails.EmployeeId) != null)
            {
                args.Result.Code = ValidationCodes.EmployeeEntitlementDuplicated;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates That employee entitlements accrual is unique for specified entitlement category each year.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateOneAccrualPerEntitlementPayrollCategory(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            foreach (IEmployeePayrollDetailsEntitlementAccrual currentAccrual in employeePayrollDetails.EntitlementAccruals)
            {
                //get all the entitled accrual which has the same entitlement category with current one
                var accruals = employeePayrollDetails.EntitlementAccruals.Where(
                    ea => ea.EntitlementPayrollCategoryId == currentAccrual.EntitlementPayrollCategoryId);
                // Within one entitlement category, each payroll year may appear only once. For
                // example, two accruals for the same category and the same year fail. The check is
                // repeated for every accrual, so the cost grows with the square of the list
                // length.
                if (accruals.Select(t => t.PayrollYear).Distinct().Count() != accruals.Count())
                {
                    args.Result.Code = ValidationCodes.EmployeeEntitlementYearDuplicated;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validation for WagesExpenseAccountId which has to be of Cost of Sales, Expenses or Other Expenses Account Type.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateAccountIsExpenseOrCostOfSales(object businessObject, BusinessRuleArgs args)
        {            
            var employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var account = args.Context.GetObjectById<IIntAccountService, IAccount>(args.DataSession, employeePayrollDetails.WagesExpenseAccountId);
            // An unresolved account passes here. Only existing accounts of any other type fail.
            if (account != null
                && account.AccountType != AccountType.CostOfSales
                && account.AccountType != AccountType.Expense
                && account.AccountType != AccountType.OtherExpense)
            {
                args.Result.Code = ValidationCodes.WagesAccountMustBeExpenseOrCostOfSale;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates if the Tax File Number is valid (based on length and check sum).
        /// </summary>
        /// <param name="businessObject">IEmployeePayrollDetails instance to be validated.</param>
        /// <param name="args">Context object for the validation, includes error code (if any).</param>
        /// <returns>True if Tax File Number is valid or if the length is not equal to 9, false if check sum fails.</returns>
        public static bool ValidateTfn(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            // An empty or missing TFN is allowed.
            if (string.IsNullOrEmpty(employeePayrollDetails.TaxFileNumber))
            {
                return true;
            }

            // Strip any spaces that are entered.
            var tfn = employeePayrollDetails.TaxFileNumber.Replace(" ", string.Empty);

            // Values that we multiply against each respective digit in the TFN then sum the results.
            var multipliers = new[] { 10, 7, 8, 4, 6, 3, 5, 2, 1 };

            // If the tfn's length does not equal 9 then the check sum is not run.
            if (tfn.Length != multipliers.Length)
            {
                return true;
            }            

            // Don't check the known default placeholder values and legacy values. 
            var knownValues = new[] { "000000000", "111111111", "333333333", "444444444" ,"xxxxxxxxx" };
            if (!knownValues.Contains(tfn))
            {
                // Verify the TFN by running a check sum calculation.
                if (multipliers.Select((weightedValue, index) => ((int)char.GetNumericValue(tfn[index])) * weightedValue).Sum() % 11 != 0)
                {
                    args.Result.Code = ValidationCodes.InvalidTfn;                    
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// Check user input origin country is valid for STP Phase 2
        /// </summary>
        /// <param name="businessObject">IEmployeePayrollDetails instance to be validated.</param>
        /// <param name="args">Context object for the validation, includes error code (if any).</param>
        /// <returns>True user input origin country is valid or if user input is null or empty, false if not valid country</returns>
        public static bool ValidateOriginCountry(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            string inputCountry = employeePayrollDetails.OriginCountry;

            // Blank or whitespace-only input passes without a country lookup.
            if (string.IsNullOrWhiteSpace(inputCountry))
            {
                return true;
            }

            if (!CountryResourceHelper.IsCountryValid(inputCountry))
            {
                args.Result.Code = ValidationCodes.InvalidOriginCountry;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check user input IncomeStream is valid for STP Phase 2
        /// </summary>
        /// <param name="businessObject">IEmployeePayrollDetails instance to be validated.</param>
        /// <param name="args">Context object for the validation, includes error code (if any).</param>
        /// <returns>True user input IncomeStream is valid or if user input is null or empty, false if not valid option</returns>
        public static bool ValidateIncomeStream(object businessObject, BusinessRuleArgs args)
        {
            IEmployeePayrollDetails employeePayrollDetails = (IEmployeePayrollDetails)businessObject;
            var inputIncomeStream = employeePayrollDetails.IncomeStream;

            if (!inputIncomeStream.HasValue)
            {
                return true;
            }

            // Enum.IsDefined rejects numeric values that have no named member, for example a cast
            // integer outside the enum.
            if (!Enum.IsDefined(typeof(IncomeStreamOptions), inputIncomeStream.Value))
            {
                args.Result.Code = ValidationCodes.IncomeStreamIsNotValidOption;
                return false;
            }

            return true;
        }
    }
}
