/*
 * Keeps the single payroll settings record of a company file and, on first set-up, seeds the file
 * with a standard set of payroll categories. InsertDefaultPayrollSettings builds new settings (38
 * weekly hours, the current payroll year) and hands them to
 * InsertPayrollSettingsAndSystemPayrollCategories. That method creates or re-links the categories,
 * records a company property for 2015, and only then inserts the settings, all inside one
 * transaction scope. The category builders share a dictionary from description to id, so later
 * builders can point at categories made earlier. As they go, they write the default category ids
 * and the super rate assistant state onto the settings object before it is saved. Deleting the
 * settings is refused, and so is inserting a second record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities.PayrollAU.WagesGroupPayrollCategoryCalculatorKeys;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.HuxleyRecord;
using VALNEVIK.Huxley.API.HuxleyRecord.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Extensions;
using VALNEVIK.Huxley.API.Services.Notification;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities.PayrollAU.WagesGroupPayrollCategoryCalculatorKeys;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Resources;
using VALNEVIK.Huxley.BusinessLayer.ValidationContext;
using VALNEVIK.Huxley.Framework;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace Huxley.Services.PayrollAU.EventManagement {
    [RegisterProfiledType(typeof(IPayrollSettingsService), ProductCode.Undefined, ComplianceRegion.Undefined)]
    [EndpointContract(typeof(IIntPayrollSettingsService))]
    public class PayrollSettingsService : BusinessObjectService<IPayrollSettings, ISAPIPayrollSettings>, ISAPIPayrollSettingsService {

        /// <summary>
        /// These descriptions are also lookup keys: categories are created under this text and
        /// found again by the same text, both in the created-category dictionary and in
        /// SetPayrollSettingsDefaultCategories, so changing one string breaks those lookups.
        /// </summary>
        private const string WAGES_BASE_SALARY = "Base Salary";
        private const string WAGES_BASE_HOURLY = "Base Hourly";

        /// <summary>
        /// Both names are used twice: the hourly builder's switch gives them the PaidLeave STP
        /// category, and AddEntitlementAggregates looks the categories up by this text to link the
        /// leave entitlements to them.
        /// </summary>
        private const string PERSONAL_LEAVE_PAY = "Personal Leave Pay";
        private const string ANNUAL_LEAVE_PAY = "Annual Leave Pay";

        /// <summary>
        /// GetNewItem applies this value, so it reaches every settings record made through this
        /// service unless the caller changes it. SetDefaultsToExistingPayrollDetails and
        /// AddDefaultEmployeePayrollDetails later copy it to employees.
        /// </summary>
        public static readonly decimal DefaultHoursInWorkWeek = 38m;
        
        public PayrollSettingsService(ICompanyFile cf) : base(cf) {}

        /// <summary>
        /// Worked out again from the local clock on every read and never cached, so two reads on
        /// either side of a payroll-year boundary can give different years.
        /// </summary>
        public static int DefaultPayrollYear => DateUtility.GetPayrollYear(DateTime.Now);

        /// <summary>
        /// Takes the base class's new item and fills in the weekly hours, so the settings carry 38
        /// hours unless the caller sets another figure before inserting.
        /// </summary>
        public override IPayrollSettings GetNewItem() {
            var payrollSettings = base.GetNewItem();

            payrollSettings.HoursInWorkWeek = DefaultHoursInWorkWeek;

            return payrollSettings;
        }

        /// <summary>
        /// A plain cast: if the base class's repository is not an IPayrollSettingsRepository, every
        /// call through this property throws InvalidCastException.
        /// </summary>
        private IPayrollSettingsRepository PayrollSettingsRepository { get { return (IPayrollSettingsRepository)Repository; } }

        /// <summary>
        /// Always throws, so the payroll settings record can never be removed through this service.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IPayrollSettings itemToDelete) {
            throw new NotSupportedException();
        }

        public IPayrollSettings GetPayrollSettings(IDataSession ds) {
            return PayrollSettingsRepository.GetPayrollSettings(ds as IUnitOfWork);
        }

        /// <summary>
        /// Sets the year from the clock and then runs the full set-up, so calling this on a file
        /// that already has settings creates categories first and only then fails the single-record
        /// check in OnInsertItem.
        /// </summary>
        public IPayrollSettings InsertDefaultPayrollSettings() {
            var payrollSettings = GetNewItem();
            payrollSettings.CurrentYear = DefaultPayrollYear;

            return InsertPayrollSettingsAndSystemPayrollCategories(payrollSettings);
        }

        /// <summary>
        /// Opens its own unit of work just for this read and disposes it when the read returns. The
        /// returned object is then used outside that session.
        /// </summary>
        public IPayrollSettings GetPayrollSettings() {
            using (var ds = CompanyFile.GetNewUnitOfWork(true)) {
                return GetPayrollSettings(ds);
            }
        }

        /// <summary>
        /// Keeps the settings a single record per file by reading through the same session before
        /// inserting. Any existing record makes the insert throw, and the base insert never runs.
        /// </summary>
        protected override void OnInsertItem(IDataSession ds, IPayrollSettings item) {
            IPayrollSettings payrollSettings = PayrollSettingsRepository.GetPayrollSettings(ds as IUnitOfWork);
            if (payrollSettings != null) {
                throw new NotSupportedException("only one payroll settings item allowed");
            }
            base.OnInsertItem(ds, item);
        }

        /// <summary>
        /// Reads the default account settings once into a list and checks that six setting types
        /// are present: Wages, Salary, Tax, Expense, Entitlements and Deductions. It returns false
        /// at the first one that is missing, so a file without a Tax account returns false without
        /// checking the rest. It returns true only when all six are found.
        /// </summary>
        public bool PayrollLinkedAccountsExist() {
            var accounts = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().ToList();
            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Wages).FirstOrDefault() == null) {
                return false;
            }

            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Salary).FirstOrDefault() == null) {
                return false;
            }

            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Tax).FirstOrDefault() == null) {
                return false;
            }

            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Expense).FirstOrDefault() == null) {
                return false;
            }

            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Entitlements).FirstOrDefault() == null) {
                return false;
            }

            if (accounts.Where(a => a.SettingType == DefaultAccountSettingType.Deductions).FirstOrDefault() == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callers own the settings object and get back whatever InsertItem returns. Because
        /// category creation fills in the default category ids, the object must not be inserted
        /// before this method runs.
        /// </summary>
        public IPayrollSettings InsertPayrollSettingsAndSystemPayrollCategories(
            IPayrollSettings settings) {

            // Each step saves through its own service; the transaction keeps them together, so a
            // step that fails leaves nothing of the set-up in the file.
            using var scope = new HuxleyTransactionScope(CompanyFile.Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection);
            // Must come before InsertItem. When categories are created this call fills the six
            // default category ids and the super rate assistant state on settings, and when they
            // already exist it maps the ids from the stored categories.
            LoadSystemPayrollCategories(settings);

            // Only a 2015 payroll year adds this flag. The flag is written only when no property
            // of that name exists, so running the set-up again does not add a second copy.
            if (settings.CurrentYear == 2015) {
                var companyPropService = CompanyFile.Application.CreateService<ICompanyPropertyService>(CompanyFile);

                var superCheck = companyPropService.GetPropertyByName("2015SuperRateChangeCheck");
                if (superCheck == null) {
                    var check = companyPropService.GetNewCompanyPropertyBool("2015SuperRateChangeCheck", true);
                    companyPropService.InsertProperty(check);
                }
            }

            // InsertItem runs OnInsertItem, so a file that already has settings throws here, after
            // all categories have been written. The throw means Complete below is skipped.
            var inserted = InsertItem(settings);
            // Reached only when every step above has returned without throwing. An exception at
            // any point leaves the scope to be disposed without Complete.
            scope.Complete();
            return inserted;
        }

        private const string TAX_PAYG_WITHHOLDING = "PAYG Withholding";
        private const string WAGES_ADVANCE = "Advance";
        private const string WAGES_BONUS = "Bonus";
        private const string WAGES_ANNUAL_LEAVE_LOADING = "Annual Leave Loading";
        private const string WAGES_OVERTIME_1_5X = "Overtime (1.5x)";
        private const string WAGES_OVERTIME_2X = "Overtime (2x)";
        private const string WAGES_UNUSED_ANNUAL_LEAVE = "Unused Annual Leave";
        private const string WAGES_UNUSED_LONG_SERVICE_LEAVE = "Unused Long Service Leave";
        private const string WAGES_CDEP_PAYMENTS = "CDEP Payments";
        private const string WAGES_FP_UNUSED_ANNUAL_LEAVE_A_R = "FP: Unused AL - A (R)";
        private const string WAGES_FP_AL_LOADING_LUMP_SUM_A_R = "FP: AL Loading Lump Sum A (R)";
        private const string WAGES_FP_UNUSED_ANNUAL_LEAVE_ULT = "FP: Unused AL - ULT";
        private const string WAGES_FP_AL_LOADING_ULT = "FP: AL Loading - ULT";
        private const string WAGES_FP_UNUSED_LSL_LUMP_SUM_B = "FP: Unused LSL - Lump Sum B";
        private const string WAGES_FP_UNUSED_LSL_LUMP_SUM_A_R = "FP: Unused LSL - Lump Sum A (R)";
        private const string WAGES_FP_UNUSED_LSL_LUMP_SUM_A_T = "FP: Unused LSL - Lump Sum A (T)";
        private const string WAGES_FP_UNUSED_LSL_ULT = "FP: Unused LSL - ULT";
        private const string SUPER_SALARY_SACRIFICE = "Salary Sacrifice";
        private const string SUPER_EMPLOYEE_ADDITIONAL = "Employee Additional";
        private const string SUPER_SPOUSE = "Spouse";
        private const string SUPER_EMPLOYER_ADDITIONAL = "Employer Additional";
        private const string SUPER_PRODUCTIVITY_SUPERANNUATION = "Productivity Superannuation";
        private const string SUPER_REDUNDANCY_SUPERANNUATION = "Redundancy Superannuation";
        private const string SUPER_SUPERANNUATION_GUARANTEE = "Superannuation Guarantee";

        /// <summary>
        /// Fails with a validation error when the tax category service cannot be created. Otherwise
        /// it either re-links existing categories or builds the full set. The build order matters.
        /// Group categories come first because deductions, expenses and super use the gross wages
        /// id and entitlements use the gross hours id. Hourly wages must exist before entitlements
        /// look up the leave pay categories and read loading and overtime ids. Salary wages supply
        /// Advance and Bonus to the Superannuation Guarantee exemptions. Tax must exist before
        /// employees get their PAYG line.
        /// </summary>
        private void LoadSystemPayrollCategories(IPayrollSettings settings) {
            var taxPayrollCategoryService = (IBusinessObjectService<ITaxPayrollCategory>)CompanyFile.Application.CreateService<IIntTaxPayrollCategoryService>(CompanyFile);
            if (taxPayrollCategoryService == null) {
                throw new HuxleyValidationException(new ValidationResult(ValidationCodes.PayrollCategoryServiceNotAvailable, Severity.Error));
            }

            // Any tax category at all is taken to mean the set has already been created. Nothing
            // new is inserted, and the default ids are read back from the stored categories by
            // description.
            if (taxPayrollCategoryService.GetAllItems().Any()) {
                this.SetPayrollSettingsDefaultCategories(settings);
                return;
            }

            // Shared by every builder below. Dictionary.Add throws on a duplicate key, so each
            // description must be unique across all category kinds. For example, a wages and a
            // deduction category with the same text would fail the second insert's bookkeeping.
            var createdPayrollCategories = new Dictionary<string, int>();

            AddTaxAggregates(createdPayrollCategories);
            AddGroupWagesAndHoursAggregates(settings, createdPayrollCategories);
            AddSalaryWagesAggregates(settings, createdPayrollCategories);
            AddHourlyWagesAggregates(settings, createdPayrollCategories);
            AddDeductionAggregates(settings, createdPayrollCategories);
            AddEntitlementAggregates(settings, createdPayrollCategories);
            AddExpenseAggregates(settings, createdPayrollCategories);
            AddSuperannuationAggregates(settings, createdPayrollCategories);
            // Updates existing payroll details before AddDefaultEmployeePayrollDetails runs and
            // returns the same details service for that method to reuse.
            var employeePayrollDetailService = SetDefaultsToExistingPayrollDetails(settings);
            AddDefaultEmployeePayrollDetails(employeePayrollDetailService, settings);
            // Runs last, after every category has been inserted, and uses the settings' year.
            AddElectronicReportingSpecificationAndTemplate(settings.CurrentYear);
        }

        /// <summary>
        /// Hands the year to SystemPayrollCategoriesSetupService, which is built for the same
        /// company file.
        /// </summary>
        private void AddElectronicReportingSpecificationAndTemplate(int currentYear) {
            var electronicReportingSpecification = new VALNEVIK.Huxley.Services.PayrollAU.EventManagement.SystemPayrollCategoriesSetupService(this.CompanyFile);
            electronicReportingSpecification.AddElectronicReportingSpecificationAndTemplate(currentYear);
        }

        /// <summary>
        /// Base Salary comes from GetNewSystemItem with true, where Base Hourly and the final-pay
        /// categories pass false. Its id becomes the settings' default salary category and is later
        /// placed on each employee's salary line. The four other categories use GetNewItem defaults
        /// and set no STP category here.
        /// </summary>
        private void AddSalaryWagesAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var wagesPayrollCategoryService = (IWagesPayrollCategoryService)CompanyFile.Application.CreateService<IIntWagesPayrollCategoryService>(CompanyFile);

            var basicWages = wagesPayrollCategoryService.GetNewSystemItem(true);
            basicWages.Stp2Category = STPCategory.SalaryAndWages;
            basicWages.Description = WAGES_BASE_SALARY;
            var basicSalary = wagesPayrollCategoryService.InsertItem(basicWages);

            settings.DefaultSalaryWagesPayrollCategoryId = basicSalary.Id;
            createdPayrollCategories.Add(basicSalary.Description, basicSalary.Id);

            // Advance and Bonus are read back from the dictionary by AddSuperannuationAggregates
            // and excluded from the Superannuation Guarantee.
            string[] payrollCategoryDescriptions = { WAGES_ADVANCE, WAGES_BONUS, "Commission", "Other Income" };

            foreach (var description in payrollCategoryDescriptions) {
                var wage = wagesPayrollCategoryService.GetNewItem();
                wage.Description = description;

                var wagesPayrollCategory = wagesPayrollCategoryService.InsertItem(wage);

                createdPayrollCategories.Add(wagesPayrollCategory.Description, wagesPayrollCategory.Id);
            }
        }

        /// <summary>
        /// Base Hourly is made as a system item with false and becomes the settings' default hourly
        /// category. The ten listed categories are made with GetNewHourlyWagesItem, and the
        /// final-pay set is added at the end.
        /// </summary>
        private void AddHourlyWagesAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var wagesPayrollCategoryService = (IWagesPayrollCategoryService)CompanyFile.Application.CreateService<IIntWagesPayrollCategoryService>(CompanyFile);

            var basicWages = wagesPayrollCategoryService.GetNewSystemItem(false);
            basicWages.Stp2Category = STPCategory.SalaryAndWages;
            basicWages.Description = WAGES_BASE_HOURLY;
            var wagesPayrollCategory = wagesPayrollCategoryService.InsertItem(basicWages);

            settings.DefaultHourlyWagesPayrollCategoryId = wagesPayrollCategory.Id;
            createdPayrollCategories.Add(wagesPayrollCategory.Description, wagesPayrollCategory.Id);

            // Annual Leave Loading, both overtime lines and the two unused-leave lines are later
            // read from the dictionary by the entitlement and super builders, so removing one here
            // makes those lookups throw KeyNotFoundException.
            string[] payrollCategoryDescriptions =
                {
                    "Back Pay",
                    WAGES_CDEP_PAYMENTS,
                    WAGES_ANNUAL_LEAVE_LOADING,
                    ANNUAL_LEAVE_PAY,
                    "Long Service Leave",
                    WAGES_OVERTIME_1_5X,
                    WAGES_OVERTIME_2X,
                    PERSONAL_LEAVE_PAY,
                    WAGES_UNUSED_ANNUAL_LEAVE,
                    WAGES_UNUSED_LONG_SERVICE_LEAVE
                };

            foreach (var description in payrollCategoryDescriptions) {
                var wages = wagesPayrollCategoryService.GetNewHourlyWagesItem();
                wages.Description = description;

                // Only five descriptions get changes. Loading gets 0.175 (17.5 percent), the
                // overtime lines get 1.5 and 2.0 with the overtime STP category, and the two leave
                // pay lines get PaidLeave. Back Pay, CDEP Payments, Long Service Leave and both
                // unused-leave lines keep the defaults of GetNewHourlyWagesItem.
                switch (description) {
                    case WAGES_ANNUAL_LEAVE_LOADING:
                        wages.PayRateMultiplier = 0.175m;
                        break;
                    case WAGES_OVERTIME_1_5X:
                        wages.PayRateMultiplier = 1.5m;
                        wages.Stp2Category = STPCategory.OvertimeHoursAndEarnings;
                        break;
                    case WAGES_OVERTIME_2X:
                        wages.PayRateMultiplier = 2.0m;
                        wages.Stp2Category = STPCategory.OvertimeHoursAndEarnings;
                        break;
                    case ANNUAL_LEAVE_PAY:
                        wages.Stp2Category = STPCategory.PaidLeave;
                        break;
                    case PERSONAL_LEAVE_PAY:
                        wages.Stp2Category = STPCategory.PaidLeave;
                        break;
                }

                var wagesPayrollCategories = wagesPayrollCategoryService.InsertItem(wages);

                createdPayrollCategories.Add(wagesPayrollCategories.Description, wagesPayrollCategories.Id);
            }

            AddFinalPayHourlyWagePayrollCategories(createdPayrollCategories, wagesPayrollCategoryService);
        }

        /// <summary>
        /// Creates eight final-pay categories as system items with false. Each gets a payslip name
        /// that differs from its description and an unused-leave-on-termination STP category chosen
        /// by the switch. Only the two loading lines also get the 0.175 multiplier, matching the
        /// ordinary Annual Leave Loading category.
        /// </summary>
        private void AddFinalPayHourlyWagePayrollCategories(Dictionary<string, int> createdPayrollCategories, IWagesPayrollCategoryService wagesPayrollCategoryService) {
            var finalPayCategories = new List<string>();
            finalPayCategories.Add(WAGES_FP_UNUSED_ANNUAL_LEAVE_A_R);
            finalPayCategories.Add(WAGES_FP_AL_LOADING_LUMP_SUM_A_R);
            finalPayCategories.Add(WAGES_FP_UNUSED_ANNUAL_LEAVE_ULT);
            finalPayCategories.Add(WAGES_FP_AL_LOADING_ULT);
            finalPayCategories.Add(WAGES_FP_UNUSED_LSL_LUMP_SUM_B);
            finalPayCategories.Add(WAGES_FP_UNUSED_LSL_LUMP_SUM_A_R);
            finalPayCategories.Add(WAGES_FP_UNUSED_LSL_LUMP_SUM_A_T);
            finalPayCategories.Add(WAGES_FP_UNUSED_LSL_ULT);

            foreach (var description in finalPayCategories) {
                var wages = wagesPayrollCategoryService.GetNewSystemItem(false);
                wages.Description = description;

                switch (description) {
                    case WAGES_FP_UNUSED_ANNUAL_LEAVE_A_R:
                        wages.PayslipName = "Unused AL - Lump Sum A (R)";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTerminationLumpSumAR;
                        break;
                    case WAGES_FP_AL_LOADING_LUMP_SUM_A_R:
                        wages.PayslipName = "AL Loading - Lump Sum A (R)";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTerminationLumpSumAR;
                        wages.PayRateMultiplier = 0.175m;
                        break;
                    case WAGES_FP_UNUSED_ANNUAL_LEAVE_ULT:
                        wages.PayslipName = "Unused AL on termination";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTermination;
                        break;
                    case WAGES_FP_AL_LOADING_ULT:
                        wages.PayslipName = "AL Loading on termination";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTermination;
                        wages.PayRateMultiplier = 0.175m;
                        break;
                    case WAGES_FP_UNUSED_LSL_LUMP_SUM_B:
                        wages.PayslipName = "Unused LSL - Lump Sum B";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTerminationLumpSumB;
                        break;
                    case WAGES_FP_UNUSED_LSL_LUMP_SUM_A_R:
                        wages.PayslipName = "Unused LSL - Lump Sum A (R)";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTerminationLumpSumAR;
                        break;
                    case WAGES_FP_UNUSED_LSL_LUMP_SUM_A_T:
                        wages.PayslipName = "Unused LSL - Lump Sum A";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTerminationLumpSumAT;
                        break;
                    case WAGES_FP_UNUSED_LSL_ULT:
                        wages.PayslipName = "Unused long service leave";
                        wages.Stp2Category = STPCategory.UnusedLeaveOnTermination;
                        break;
                }
                var wagesPayrollCategories = wagesPayrollCategoryService.InsertItem(wages);

                createdPayrollCategories.Add(wagesPayrollCategories.Description, wagesPayrollCategories.Id);
            }
        }

        /// <summary>
        /// Used both when creating the group categories and when
        /// SetPayrollSettingsDefaultCategories finds them again by description.
        /// </summary>
        private const string GROSS_HOURS = "Gross Hours";
        private const string GROSS_WAGES = "Gross Wages";
        private const string FEDERAL_HOURS = "Federal Hours";
        private const string FEDERAL_WAGES = "Federal Wages";
        /// <summary>
        /// Creates two wages group and two hours group categories, each tied to its calculator key.
        /// Each id is stored on the settings straight after its insert because the later builders
        /// read DefaultGrossWagesPayrollCategoryId and DefaultGrossHoursPayrollCategoryId from the
        /// settings.
        /// </summary>
        private void AddGroupWagesAndHoursAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var wagesGroupPayrollCategoryService = (ISAPIWagesGroupPayrollCategoryService)CompanyFile.Application.CreateService<IIntWagesGroupPayrollCategoryService>(CompanyFile);
            var hourlyGroupPayrollCategoryService = (ISAPIHourlyGroupPayrollCategoryService)CompanyFile.Application.CreateService<IIntHourlyGroupPayrollCategoryService>(CompanyFile);


            var grossWages = wagesGroupPayrollCategoryService.GetNewSystemItem();
            grossWages.Description = GROSS_WAGES;
            grossWages.GroupCalculatorKey = WagesGroupPayrollCategory.GrossWagesCalcKey;
            var grossWagesPayrollCategory = wagesGroupPayrollCategoryService.InsertItem(grossWages);

            settings.DefaultGrossWagesPayrollCategoryId = grossWagesPayrollCategory.Id;
            createdPayrollCategories.Add(grossWagesPayrollCategory.Description, grossWagesPayrollCategory.Id);

            var federalWages = wagesGroupPayrollCategoryService.GetNewSystemItem();
            federalWages.Description = FEDERAL_WAGES;
            federalWages.GroupCalculatorKey = WagesGroupPayrollCategory.FederalWagesCalcKey;
            var federalWagesPayrollCategory = wagesGroupPayrollCategoryService.InsertItem(federalWages);

            settings.DefaultFederalWagesPayrollCategoryId = federalWagesPayrollCategory.Id;
            createdPayrollCategories.Add(federalWagesPayrollCategory.Description, federalWagesPayrollCategory.Id);

            var grossHours = hourlyGroupPayrollCategoryService.GetNewSystemItem();
            grossHours.Description = GROSS_HOURS;
            grossHours.GroupCalculatorKey = HourlyGroupPayrollCategory.GrossHoursCalcKey;
            var grossHoursPayrollCategory = hourlyGroupPayrollCategoryService.InsertItem(grossHours);

            settings.DefaultGrossHoursPayrollCategoryId = grossHoursPayrollCategory.Id;
            createdPayrollCategories.Add(grossHoursPayrollCategory.Description, grossHoursPayrollCategory.Id);

            var federalHours = hourlyGroupPayrollCategoryService.GetNewSystemItem();
            federalHours.Description = FEDERAL_HOURS;
            federalHours.GroupCalculatorKey = HourlyGroupPayrollCategory.FederalHoursCalcKey;
            var federalHoursPayrollCategory = hourlyGroupPayrollCategoryService.InsertItem(federalHours);

            settings.DefaultFederalHoursPayrollCategoryId = federalHoursPayrollCategory.Id;
            createdPayrollCategories.Add(federalHoursPayrollCategory.Description, federalHoursPayrollCategory.Id);
        }

        private const string DED_ADV_REPAY = "Advance Repayment";
        private const string DED_EMP_PURCH = "Employee Purchase";
        private const string DED_ONE_TIME_DED = "One-Time Deduction";
        private const string DED_UNION_FEE = "Union Fee";

        /// <summary>
        /// Every deduction is based on the gross wages category, so this needs
        /// AddGroupWagesAndHoursAggregates to have run. Advance Repayment is a fixed amount per pay
        /// period and One-Time Deduction has no calculation. Employee Purchase and Union Fee fall
        /// to the default branch and become a percentage of wages.
        /// </summary>
        private void AddDeductionAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var deductionPayrollCategoryService = CompanyFile.Application.CreateService<IIntDeductionPayrollCategoryService>(CompanyFile);

            string[] payrollCategoryDescriptions = { DED_ADV_REPAY, DED_EMP_PURCH, DED_ONE_TIME_DED, DED_UNION_FEE };

            foreach (var description in payrollCategoryDescriptions) {
                var deduction = deductionPayrollCategoryService.GetNewItem(settings.DefaultGrossWagesPayrollCategoryId);
                deduction.Description = description;

                switch (description) {
                    case DED_ADV_REPAY:
                        deduction.CalculationBasis = DeductionCalculationBasis.FixedAmountPerPayPeriod;
                        break;
                    case DED_ONE_TIME_DED:
                        deduction.CalculationBasis = DeductionCalculationBasis.NoCalculation;
                        break;
                    default:
                        deduction.CalculationBasis = DeductionCalculationBasis.PercentageOfThisTypeOfWages;
                        break;
                }

                var deductionPayrollCategory = deductionPayrollCategoryService.InsertItem(deduction);

                createdPayrollCategories.Add(deductionPayrollCategory.Description, deductionPayrollCategory.Id);
            }
        }
        /// <summary>
        /// Creates six leave entitlements, all based on the gross hours category and all carrying
        /// their balance over at year end. Salaried entitlements accrue fixed yearly hours. Hourly
        /// ones accrue a percentage of hours and leave out loading and overtime.
        /// </summary>
        private void AddEntitlementAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var entitlementPayrollCategoryService = CompanyFile.Application.CreateService<IIntEntitlementPayrollCategoryService>(CompanyFile);

            string[] payrollCategoryDescriptions =
                {
                    "Annual leave Full time salary",
                    "Annual leave Full time hourly",
                    "Annual leave Part time hourly",
                    "Personal leave Full time salary",
                    "Personal leave Full time hourly",
                    "Personal leave Part time hourly"
                };

            // Reads the leave pay categories back from the store rather than from the dictionary.
            // First throws InvalidOperationException if neither was inserted, and Equals throws on
            // a category whose description is null.
            var wagesCategoryService = (IBusinessObjectService<IWagesPayrollCategory>)CompanyFile.Application.CreateService<IIntWagesPayrollCategoryService>(CompanyFile);

            var annualLeavePayroll = wagesCategoryService.GetAllItems().Where(c => c.Description.Equals(ANNUAL_LEAVE_PAY)).First();
            var personalLeavePayroll = wagesCategoryService.GetAllItems().Where(c => c.Description.Equals(PERSONAL_LEAVE_PAY)).First();

            foreach (var description in payrollCategoryDescriptions) {
                var entitlement = entitlementPayrollCategoryService.GetNewItem(settings.DefaultGrossHoursPayrollCategoryId);
                entitlement.Description = description;
                entitlement.EndYearCarryOverEntitlement = true;

                switch (description) {
                    case "Annual leave Full time salary":
                        entitlement.CalculationBasis = EntitlementCalculationBasis.WithdrawalAmount;
                        // For salaried staff the accrual is a fixed number of hours, 152 per the
                        // basis period. The basis period is per year.
                        entitlement.CalculationBasisHours = 152.0m;
                        entitlement.CalculationBasisPeriod = PayrollLimitBasisPeriod.PerYear;
                        entitlement.PrintOnPayAdvice = true;
                        entitlement.LinkedWagesCategoryIds.Add(annualLeavePayroll.Id);
                        entitlement.PayslipName = "Annual leave accrual";
                        break;
                    case "Annual leave Full time hourly":
                    case "Annual leave Part time hourly":
                        // 7.6923 percent of a 38-hour week is about 2.923 hours, and 52 such weeks
                        // give 152 hours, the same yearly figure used for salaried staff.
                        entitlement.CalculationBasis = EntitlementCalculationBasis.PercentageOfThisTypeOfLineHours;
                        entitlement.CalculationBasisPercentage = 7.6923m;
                        entitlement.PrintOnPayAdvice = true;
                        entitlement.LinkedWagesCategoryIds.Add(annualLeavePayroll.Id);
                        entitlement.PayslipName = "Annual leave accrual";
                        // The indexer throws KeyNotFoundException if the hourly builder did not
                        // add these three descriptions. With them excluded, loading and overtime
                        // hours do not earn leave.
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_ANNUAL_LEAVE_LOADING]));
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_OVERTIME_1_5X]));
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_OVERTIME_2X]));
                        break;
                    case "Personal leave Full time salary":
                        entitlement.CalculationBasis = EntitlementCalculationBasis.WithdrawalAmount;
                        // For salaried staff the accrual is 76 hours per year, half of the
                        // 152 hours used for annual leave.
                        entitlement.CalculationBasisHours = 76.0m;
                        entitlement.CalculationBasisPeriod = PayrollLimitBasisPeriod.PerYear;
                        // Personal leave accrual is kept off the pay advice, while both annual
                        // leave variants print it.
                        entitlement.PrintOnPayAdvice = false;
                        entitlement.LinkedWagesCategoryIds.Add(personalLeavePayroll.Id);
                        entitlement.PayslipName = "Personal leave accrual";
                        break;
                    case "Personal leave Full time hourly":
                    case "Personal leave Part time hourly":
                        entitlement.CalculationBasis = EntitlementCalculationBasis.PercentageOfThisTypeOfLineHours;
                        // 3.84615 percent of 38 hours is about 1.4615 hours a week, which over 52
                        // weeks gives the 76 yearly hours set for salaried staff.
                        entitlement.CalculationBasisPercentage = 3.84615m;
                        entitlement.PrintOnPayAdvice = false;
                        entitlement.LinkedWagesCategoryIds.Add(personalLeavePayroll.Id);
                        entitlement.PayslipName = "Personal leave accrual";
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_ANNUAL_LEAVE_LOADING]));
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_OVERTIME_1_5X]));
                        entitlement.ExemptPayrollCategories.Add(GetEntitlementExempt(entitlementPayrollCategoryService, createdPayrollCategories[WAGES_OVERTIME_2X]));
                        break;
                }

                var entitlementPayrollCategory = entitlementPayrollCategoryService.InsertItem(entitlement);

                createdPayrollCategories.Add(entitlementPayrollCategory.Description, entitlementPayrollCategory.Id);
            }
        }
        /// <summary>
        /// Builds an exemption reference typed as a wage category for the given id. It is only
        /// attached to the entitlement's exempt collection here and is not inserted on its own.
        /// </summary>
        private IEntitlementExemptPayrollCategoryRef GetEntitlementExempt(IIntEntitlementPayrollCategoryService service, int id) {
            IEntitlementExemptPayrollCategoryRef entitlementExemptPayrollCategoryReference = service.GetNewExemptionPayrollCategoryRef();
            entitlementExemptPayrollCategoryReference.PayrollCategoryId = id;
            entitlementExemptPayrollCategoryReference.PayrollCategoryTypeEnum = 
                EntitlementExemptPayrollCategoryType.Wage;
            return entitlementExemptPayrollCategoryReference;
        }

        private const string EXP_WORK_COVER = "WorkCover";

        /// <summary>
        /// Creates one WorkCover expense based on gross wages with a fixed amount per pay period
        /// and records it in the dictionary like the other builders.
        /// </summary>
        private void AddExpenseAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var expensePayrollCategoryService = CompanyFile.Application.CreateService<IIntExpensePayrollCategoryService>(CompanyFile);

            string[] payrollCategoryDescriptions = { EXP_WORK_COVER };

            foreach (var description in payrollCategoryDescriptions) {
                var expense = expensePayrollCategoryService.GetNewItem(settings.DefaultGrossWagesPayrollCategoryId);
                expense.Description = description;
                expense.CalculationBasis = ExpenseCalculationBasis.FixedAmountPerPayPeriod;

                var expensePayrollCategory = expensePayrollCategoryService.InsertItem(expense);

                createdPayrollCategories.Add(expensePayrollCategory.Description, expensePayrollCategory.Id);
            }
        }

        /// <summary>
        /// Creates one before-tax deduction, two after-tax deductions and four employer expense
        /// categories, all based on gross wages. The Deductions default account id, or null when
        /// that default is missing, goes on every one of them. The expense categories also take the
        /// Expense default account as their expense account.
        /// </summary>
        private void AddSuperannuationAggregates(IPayrollSettings settings, Dictionary<string, int> createdPayrollCategories) {
            var superDeductionBeforeTaxPayrollCategoryService =
                CompanyFile.Application.CreateService<IIntSuperannuationDeductionBeforeTaxPayrollCategoryService>(CompanyFile);

            string[] superDeductionBeforeTaxPayrollCategoryDescriptions = { SUPER_SALARY_SACRIFICE };

            IDefaultAccountSetting superDeductionDefaultAccount = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Deductions);
            int? deductionAccountId = null;
            if (superDeductionDefaultAccount != null) {
                deductionAccountId = superDeductionDefaultAccount.AccountId;
            }

            foreach (var description in superDeductionBeforeTaxPayrollCategoryDescriptions) {
                var superDeductionBeforeTax = superDeductionBeforeTaxPayrollCategoryService.GetNewItem(settings.DefaultGrossWagesPayrollCategoryId);
                superDeductionBeforeTax.Description = description;
                superDeductionBeforeTax.AccountId = deductionAccountId;
                superDeductionBeforeTax.ContributionBasis = SuperDeductionBeforeTaxContributionBasis.FixedAmountEachPayPeriod;
                superDeductionBeforeTax.PrintOnPayAdvice = true;
                // All amounts, limits and the threshold start at zero with no limit type, so the
                // category holds no preset rate or cap.
                superDeductionBeforeTax.CalculationBasisPercentage = 0.0m;
                superDeductionBeforeTax.CalculationBasisAmount = 0.0m;
                superDeductionBeforeTax.CalculationBasisPeriod = SuperannuationCalculationBasisPeriod.PerPayPeriod;
                superDeductionBeforeTax.CalculationBasis = SuperannuationCalculationBasis.FixedAmount;
                superDeductionBeforeTax.LimitBasisPeriod = SuperLimitBasisPeriod.PerPayPeriod;
                superDeductionBeforeTax.LimitPercentage = 0.0m;
                superDeductionBeforeTax.LimitAmount = 0.0m;
                superDeductionBeforeTax.LimitType = PayrollCategoryLimit.None;
                superDeductionBeforeTax.Threshold = 0.0m;

                var superannuationDeductionBeforeTaxPayrollCategory = superDeductionBeforeTaxPayrollCategoryService.InsertItem(superDeductionBeforeTax);

                createdPayrollCategories.Add(superannuationDeductionBeforeTaxPayrollCategory.Description, superannuationDeductionBeforeTaxPayrollCategory.Id);
            }

            var superDeductionAfterTaxPayrollCategoryService =
                CompanyFile.Application.CreateService<IIntSuperannuationDeductionAfterTaxPayrollCategoryService>(CompanyFile);

            string[] superDeductionAfterTaxPayrollCategoryDescriptions = { SUPER_EMPLOYEE_ADDITIONAL, SUPER_SPOUSE };

            foreach (var description in superDeductionAfterTaxPayrollCategoryDescriptions) {
                var superDeductionAfterTax = superDeductionAfterTaxPayrollCategoryService.GetNewItem(settings.DefaultGrossWagesPayrollCategoryId);
                superDeductionAfterTax.Description = description;
                superDeductionAfterTax.AccountId = deductionAccountId;
                superDeductionAfterTax.PrintOnPayAdvice = true;
                superDeductionAfterTax.CalculationBasisPercentage = 0.0m;
                superDeductionAfterTax.CalculationBasisAmount = 0.0m;
                superDeductionAfterTax.CalculationBasisPeriod = SuperannuationCalculationBasisPeriod.PerPayPeriod;
                superDeductionAfterTax.CalculationBasis = SuperannuationCalculationBasis.FixedAmount;
                superDeductionAfterTax.LimitBasisPeriod = SuperLimitBasisPeriod.PerPayPeriod;
                superDeductionAfterTax.LimitPercentage = 0.0m;
                superDeductionAfterTax.LimitAmount = 0.0m;
                superDeductionAfterTax.LimitType = PayrollCategoryLimit.None;
                superDeductionAfterTax.Threshold = 0.0m;
                superDeductionAfterTax.StpCategory = STPCategory.NotSpecified;
                superDeductionAfterTax.Stp2Category = STPCategory.NotSpecified;

                // Spouse is the only after-tax category marked spouse-only. Any other description
                // in the list is treated as employee-only.
                if (description == SUPER_SPOUSE) {
                    superDeductionAfterTax.ContributionBasis = SuperDeductionAfterTaxContributionBasis.SpouseOnly;
                } else {
                    superDeductionAfterTax.ContributionBasis = SuperDeductionAfterTaxContributionBasis.EmployeeOnly;
                }

                var superannuationDeductionAfterTaxPayrollCategory =
                    superDeductionAfterTaxPayrollCategoryService.InsertItem(superDeductionAfterTax);

                createdPayrollCategories.Add(superannuationDeductionAfterTaxPayrollCategory.Description, superannuationDeductionAfterTaxPayrollCategory.Id);
            }

            var superExpensePayrollCategoryService = CompanyFile.Application.CreateService<IIntSuperannuationExpensePayrollCategoryService>(CompanyFile);

            string[] superExpensePayrollCategoryDescriptions = {
                                                                   SUPER_EMPLOYER_ADDITIONAL,
                                                                   SUPER_PRODUCTIVITY_SUPERANNUATION,
                                                                   SUPER_REDUNDANCY_SUPERANNUATION,
                                                                   SUPER_SUPERANNUATION_GUARANTEE
                                                               };

            IDefaultAccountSetting superExpenseDefaultAccount = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Expense);
            int? superExpenseAccountId = null;
            if (superExpenseDefaultAccount != null) {
                superExpenseAccountId = superExpenseDefaultAccount.AccountId;
            }

            foreach (var description in superExpensePayrollCategoryDescriptions) {
                // These defaults apply to all four expense categories. The switch below then
                // overrides only what differs, so Superannuation Guarantee replaces the zero
                // percentage, the zero threshold and the Percentage calculation basis.
                var superExpense = superExpensePayrollCategoryService.GetNewItem(settings.DefaultGrossWagesPayrollCategoryId);
                superExpense.Description = description;
                superExpense.ExpenseAccountId = superExpenseAccountId;
                superExpense.AccountId = deductionAccountId;
                superExpense.PrintOnPayAdvice = true;
                superExpense.CalculationBasisPeriod = SuperannuationCalculationBasisPeriod.PerPayPeriod;
                superExpense.CalculationBasisPercentage = 0.0m;
                superExpense.CalculationBasisAmount = 0.0m;
                superExpense.CalculationBasis = SuperannuationCalculationBasis.Percentage;
                superExpense.LimitBasisPeriod = SuperLimitBasisPeriod.PerPayPeriod;
                superExpense.LimitPercentage = 0.0m;
                superExpense.LimitAmount = 0.0m;
                superExpense.LimitType = PayrollCategoryLimit.None;
                superExpense.Threshold = 0.0m;

                switch (description) {
                    case SUPER_EMPLOYER_ADDITIONAL:
                        superExpense.ContributionBasis = ExpensePayrollCategoryContributionBasis.FixedAmount;
                        // Points Employer Additional at the Employee Additional deduction. Its id
                        // is only in the dictionary because the after-tax loop above ran first.
                        superExpense.CalculationBasisPayrollCategory.PayrollCategoryId = createdPayrollCategories[SUPER_EMPLOYEE_ADDITIONAL];
                        superExpense.CalculationBasisPayrollCategory.PayrollCategoryTypeEnum = SuperCalculationBasisPayrollCategoryType.SuperDeductionAfterTax;

                        break;
                    case SUPER_PRODUCTIVITY_SUPERANNUATION:
                        superExpense.ContributionBasis = ExpensePayrollCategoryContributionBasis.PercentageOfThisLineGross;
                        break;
                    case SUPER_REDUNDANCY_SUPERANNUATION:
                        superExpense.ContributionBasis = ExpensePayrollCategoryContributionBasis.PercentageOfThisLineCalculationBasis;
                        superExpense.StpCategory = STPCategory.NotSpecified;
                        break;
                    // Superannuation Guarantee takes its rate from the settings' payroll year and
                    // excludes seven wage categories. It also marks the settings' super rate
                    // assistant as Completing, a change that is saved when InsertItem later stores
                    // the settings.
                    case SUPER_SUPERANNUATION_GUARANTEE:
                        superExpense.ContributionBasis = ExpensePayrollCategoryContributionBasis.PercentageOfWagesAndSalaryPayrollCategories;
                        superExpense.CalculationBasisPercentage = PayrollUtility.GetAtoDefaultSuperannuationRateFromYear(settings.CurrentYear);
                        settings.SuperRateAssistantExecutionState = SuperRateAssistantState.Completing;
                        superExpense.StpCategory = STPCategory.SuperannuationGuarantee;
                        superExpense.Stp2Category = STPCategory.SuperannuationGuarantee;
                        superExpense.CalculationBasis = SuperannuationCalculationBasis.StandardGross;
                        // Only this category gets a non-zero threshold. The other three keep the
                        // zero set before the switch.
                        superExpense.Threshold = 450;
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_ADVANCE]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_BONUS]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_ANNUAL_LEAVE_LOADING]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_OVERTIME_1_5X]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_OVERTIME_2X]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_UNUSED_ANNUAL_LEAVE]));
                        superExpense.ExemptPayrollCategories.Add(GetSuperannuationExpenseExempt(superExpensePayrollCategoryService, SuperExemptPayrollCategoryType.Wage, createdPayrollCategories[WAGES_UNUSED_LONG_SERVICE_LEAVE]));
                        break;
                }
                var superannuationExpensePayrollCategory = superExpensePayrollCategoryService.InsertItem(superExpense);

                createdPayrollCategories.Add(superannuationExpensePayrollCategory.Description, superannuationExpensePayrollCategory.Id);
            }
        }
        /// <summary>
        /// Builds an exemption reference with the given category type and id. It is only added to
        /// the expense's exempt collection here and is not inserted on its own.
        /// </summary>
        private ISuperannuationExemptPayrollCategoryRef GetSuperannuationExpenseExempt(ISuperannuationExpensePayrollCategoryService service, SuperExemptPayrollCategoryType exemptPayrollCategoryType, int id) {
            ISuperannuationExemptPayrollCategoryRef exempt = service.GetNewSuperannuationExemptPayrollCategoryRef();
            exempt.PayrollCategoryId = id;
            exempt.PayrollCategoryTypeEnum = exemptPayrollCategoryType;
            return exempt;
        }

        /// <summary>
        /// Creates the single PAYG Withholding category. It is the category whose presence makes
        /// LoadSystemPayrollCategories skip creation on a later run, and it is the only tax
        /// category AddDefaultEmployeePayrollDetails can find with First during this run.
        /// </summary>
        protected void AddTaxAggregates(Dictionary<string, int> createdPayrollCategories) {
            var taxPayrollCategoryService = (IBusinessObjectService<ITaxPayrollCategory>)CompanyFile.Application.CreateService<IIntTaxPayrollCategoryService>(CompanyFile);

            var tax = taxPayrollCategoryService.GetNewItem();
            tax.Description = TAX_PAYG_WITHHOLDING;
            tax.StpCategory = STPCategory.IncomeTax;
            tax.Stp2Category = STPCategory.IncomeTax;

            var taxPayrollCategory = taxPayrollCategoryService.InsertItem(tax);

            createdPayrollCategories.Add(taxPayrollCategory.Description, taxPayrollCategory.Id);
        }

        /// <summary>
        /// For every existing payroll detail, it overwrites the weekly hours whenever the settings
        /// hold a positive figure and sets a tax table id of 1 when the stored id is below 1. A
        /// detail is saved only if one of those changed it. With the default of 38 hours every
        /// detail is rewritten.
        /// </summary>
        private IEmployeePayrollDetailsService SetDefaultsToExistingPayrollDetails(IPayrollSettings settings) {
            var employeePayrollDetailService = CompanyFile.Application.CreateService<IIntEmployeePayrollDetailsService>(CompanyFile);
            var employeePayrollDetails = employeePayrollDetailService.GetAllItems().ToListWithCheck();

            foreach (var employeePayrollDetail in employeePayrollDetails) {
                var isDirty = false;

                if (settings.HoursInWorkWeek > 0) {
                    employeePayrollDetail.WeeklyPayPeriodHours = settings.HoursInWorkWeek;
                    isDirty = true;
                }

                if (employeePayrollDetail.TaxTableId < 1) {
                    employeePayrollDetail.TaxTableId = 1;
                    isDirty = true;
                }

                if (isDirty) {
                    employeePayrollDetailService.UpdateItem(employeePayrollDetail);
                }
            }

            return employeePayrollDetailService;
        }

        /// <summary>
        /// Gives every employee a payroll detail, reusing the existing one or making a new one.
        /// Each gets the settings' weekly hours, the tax table named Tax Free Threshold, a salary
        /// line on the default salary category and a tax line on the first tax category. This
        /// overrides the tax table id set just before by SetDefaultsToExistingPayrollDetails. The
        /// lines are added even to existing details.
        /// </summary>
        private void AddDefaultEmployeePayrollDetails(IEmployeePayrollDetailsService employeePayrollDetailService, IPayrollSettings settings) {
            var employees = CompanyFile.Application.CreateService<IIntCardService>(CompanyFile).GetAllEmployees().ToListWithCheck();
            foreach (var employee in employees) {
                var employeePayrollDetails = employeePayrollDetailService.GetEmployeePayrollDetailsByEmployee(employee.Id);

                if (employeePayrollDetails == null) {
                    employeePayrollDetails = employeePayrollDetailService.GetNewItem();
                }

                employeePayrollDetails.EmployeeId = employee.Id;

                employeePayrollDetails.WeeklyPayPeriodHours = settings.HoursInWorkWeek;

                // Looked up again for every employee. If no table has this description, reading Id
                // throws a NullReferenceException.
                var taxFreeThreshold = CompanyFile.Application.CreateService<IIntTaxTableService>(CompanyFile).GetTaxTableByDescription("Tax Free Threshold");
                employeePayrollDetails.TaxTableId = taxFreeThreshold.Id;

                var employeesSalary = employeePayrollDetailService.GetNewSalaryLine();
                employeesSalary.SalaryWagesPayrollCategoryId = settings.DefaultSalaryWagesPayrollCategoryId;
                employeePayrollDetails.StandardPay.Add(employeesSalary);

                var tax = employeePayrollDetailService.GetNewTaxLine();
                var taxService = CompanyFile.Application.CreateService<IIntTaxPayrollCategoryService>(CompanyFile);
                var paygTax = taxService.GetAllItems().First();
                tax.TaxPayrollCategoryId = paygTax.Id;
                employeePayrollDetails.StandardPay.Add(tax);

                // New details are inserted and existing ones updated. In both cases the salary and
                // tax lines added above are saved with them.
                if (employeePayrollDetails.IsNew) {
                    employeePayrollDetailService.InsertItem(employeePayrollDetails);
                } else {
                    employeePayrollDetailService.UpdateItem(employeePayrollDetails);
                }
            }
        }

        /// <summary>
        /// Used when categories already exist, and sets only the six default ids on the settings.
        /// ToDictionary throws ArgumentException if two categories of one kind share a description.
        /// Each indexer throws KeyNotFoundException if a category has been renamed or removed.
        /// </summary>
        private void SetPayrollSettingsDefaultCategories(IPayrollSettings settings) {
            var wagesPayrollCategoryService = (IWagesPayrollCategoryService)CompanyFile.Application.CreateService<IIntWagesPayrollCategoryService>(CompanyFile);
            var hourlyGroupPayrollCategoryService = (ISAPIHourlyGroupPayrollCategoryService)CompanyFile.Application.CreateService<IIntHourlyGroupPayrollCategoryService>(CompanyFile);
            var wagesGroupPayrollCategoryService = (ISAPIWagesGroupPayrollCategoryService)CompanyFile.Application.CreateService<IIntWagesGroupPayrollCategoryService>(CompanyFile);

            var wagesPayrollCategories = wagesPayrollCategoryService.GetAllItems().ToDictionary(t => t.Description, t => t.Id);
            var wagesGroupPayrollCategories = wagesGroupPayrollCategoryService.GetAllItems().ToDictionary(t => t.Description, t => t.Id);
            var hourlyGroupPayrollCategories = hourlyGroupPayrollCategoryService.GetAllItems().ToDictionary(t => t.Description, t => t.Id);

            settings.DefaultHourlyWagesPayrollCategoryId = wagesPayrollCategories[WAGES_BASE_HOURLY];
            settings.DefaultSalaryWagesPayrollCategoryId = wagesPayrollCategories[WAGES_BASE_SALARY];
            settings.DefaultFederalHoursPayrollCategoryId = hourlyGroupPayrollCategories[FEDERAL_HOURS];
            settings.DefaultFederalWagesPayrollCategoryId = wagesGroupPayrollCategories[FEDERAL_WAGES];
            settings.DefaultGrossHoursPayrollCategoryId = hourlyGroupPayrollCategories[GROSS_HOURS];
            settings.DefaultGrossWagesPayrollCategoryId = wagesGroupPayrollCategories[GROSS_WAGES];
        }

        /// <summary>
        /// Gets the rules from the validation service for the requested interface type instead of
        /// from the base class.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t) {
            return CompanyFile.Application.CreateService<IValidationService>(CompanyFile).GetInterfaceValidationRules(t);
        }
    }
}
