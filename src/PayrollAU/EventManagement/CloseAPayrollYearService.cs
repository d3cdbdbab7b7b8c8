/*
 * Closes the current payroll year and moves the company file into newYear, with every change made
 * through one unit of work that is submitted once at the end. CloseAPayrollYear reads the payroll
 * settings and then, in order, rolls each employee's entitlement accruals forward, deletes every
 * employee payment template, deletes the active pay run if there is one, stores the new year in
 * the settings and resets the super rate assistant state, and rewrites the lump sum E descriptions
 * on the reporting data template. The accrual step is given the settings' CurrentYear before the
 * settings step overwrites it. Dependent services are created on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    #region Close A Payroll Year

    [RegisterProfiledType(typeof(ICloseAPayrollYearService), ProductCode.None, ComplianceRegion.None)]
    [EndpointContract(typeof(ICloseAPayrollYearService))]
    public class CloseAPayrollYearService : Service, ICloseAPayrollYearService
    {
        private ISAPIEmployeePaymentTemplateService _employeePaymentTemplateService;
        private ISAPIEmployeePayrollDetailsService _employeePayrollDetailsService;
        private ISAPIPayRunService _payRunService;
        private ISAPIPayrollSettingsService _payrollSettingsService;

        public CloseAPayrollYearService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Created through the application's service factory for this company file on first access
        /// and kept in the backing field. The cast to the SAPI interface throws
        /// InvalidCastException if the created service does not implement it.
        /// </summary>
        private ISAPIPayrollSettingsService PayrollSettingsService
        {
            get
            {
                return _payrollSettingsService ?? (_payrollSettingsService = (ISAPIPayrollSettingsService)CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile));
            }
        }

        private ISAPIEmployeePayrollDetailsService EmployeePayrollDetailsService
        {
            get { return _employeePayrollDetailsService ?? (_employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile)); }
        }

        private ISAPIPayRunService PayRunService
        {
            get { return _payRunService ?? (_payRunService = (ISAPIPayRunService)CompanyFile.Application.CreateService<IPayRunService>(CompanyFile)); }
        }

        private ISAPIEmployeePaymentTemplateService EmployeePaymentTemplateService
        {
            get { return _employeePaymentTemplateService ?? (_employeePaymentTemplateService = (ISAPIEmployeePaymentTemplateService)CompanyFile.Application.CreateService<IEmployeePaymentTemplateService>(CompanyFile)); }
        }

		/// <summary>
		/// Unlike the service properties, this is not cached: every access asks the repository
		/// factory again.
		/// </summary>
		private IEntitlementPayrollCategoryRepository EntitlementPayrollCategoryRepository
		{
			get
			{
				return (IEntitlementPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>();
			}
		}
        /// <summary>
        /// Every step shares uow, and SubmitChanges is reached only if each step returns without
        /// throwing.
        /// </summary>
        public void CloseAPayrollYear(int newYear)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var payrollSettings = PayrollSettingsService.GetPayrollSettings(uow);
                // Missing settings stop the close before any step runs.
                if (payrollSettings == null)
                {
                    throw new NoNullAllowedException();
                }

                // Must run before UpdatePayrollYearAndResetRateChangeExecutionState, which
                // replaces CurrentYear with newYear; after that, the current-year accruals could
                // no longer be told apart.
                UpdateEmployeePayrollDetailsAccruals(uow, payrollSettings.CurrentYear, newYear);
                DeleteEmployeePaymentTemplates(uow);
                DeleteActivePayRun(uow, payrollSettings);
                UpdatePayrollYearAndResetRateChangeExecutionState(uow, payrollSettings, newYear);
                UpdateElectronicReportingSpecificationTemplate(uow, newYear);

                uow.SubmitChanges();
            }
        }

	    /// <summary>
	    /// Ids of entitlement categories flagged for end-of-year carry-over. The array is built
	    /// once, so the Contains checks inside the accrual loops do not query the repository again.
	    /// </summary>
	    private IEnumerable<int> GetCarryOverIds(IUnitOfWork uow)
	    {
		    return (from x in EntitlementPayrollCategoryRepository.GetAllItemsE(uow) where x.EndYearCarryOverEntitlement select x.Id).ToArray();
	    }

        /// <summary>
        /// For each employee and each accrual of currentYear, finds or creates the accrual for the
        /// same category in newYear. For a carry-over category, its CarryOver becomes the old
        /// CarryOver plus the sum of all current-year register values; otherwise it is set to zero.
        /// Each employee's details are updated in uow once all of their accruals are handled.
        /// </summary>
        private void UpdateEmployeePayrollDetailsAccruals(IUnitOfWork uow, int currentYear, int newYear)
        {
			var carryIds = GetCarryOverIds(uow);
			IEmployeePayrollDetailsRepository employeePayrollDetailsRepository = (IEmployeePayrollDetailsRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>();

			var allEmployeePayrollDetails = employeePayrollDetailsRepository.GetAllItemsE(uow);
			
			IEmployeePayrollCategoryRegistersRepository employeePayrollCategoryRegistersRepository = (IEmployeePayrollCategoryRegistersRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollCategoryRegisters>();

            foreach (var employeePayrollDetails in allEmployeePayrollDetails)
            {
                var newAccruals = new List<IEmployeePayrollDetailsEntitlementAccrual>();

                foreach (var currentYearEntitlementAccrual in employeePayrollDetails.EntitlementAccruals.Where(t => t.PayrollYear == currentYear))
                {
                    // SingleOrDefault throws if an employee already holds two newYear accruals for
                    // the same category.
                    var newYearEntitlementAccrual =
                        employeePayrollDetails.EntitlementAccruals.SingleOrDefault(t => t.EntitlementPayrollCategoryId == currentYearEntitlementAccrual.EntitlementPayrollCategoryId && t.PayrollYear == newYear);

                    if (newYearEntitlementAccrual == null)
                    {
                        // The created accrual is not yet part of the employee's collection; it is
                        // attached only through newAccruals in the carry-over branch.
                        newYearEntitlementAccrual = EmployeePayrollDetailsService.GetNewEntitlementAccrual(currentYearEntitlementAccrual.EntitlementPayrollCategoryId, newYear);
                    }

	                if (carryIds.Contains(newYearEntitlementAccrual.EntitlementPayrollCategoryId))
	                {
						var currentYearRegisters =
							employeePayrollCategoryRegistersRepository.GetItemByKey(uow,
								new EmployeePayrollCategoryRegistersKey(currentYear, employeePayrollDetails.Id,
									newYearEntitlementAccrual.EntitlementPayrollCategoryId, PayrollCategoryType.Entitlement));

						var totalUnitsToTransfer = currentYearRegisters.Registers.Sum(t => t.Value.Value); //'transfer' all the registers, not just (current year registers - accrued to - 6th/7th July)

						// Example: current CarryOver 10 and registers of 3 and 4.5 give a newYear
						// CarryOver of 17.5.
						newYearEntitlementAccrual.CarryOver = currentYearEntitlementAccrual.CarryOver + totalUnitsToTransfer;

						// Accruals that already existed for newYear are changed in place; only
						// ones with IsNew set are queued for adding.
						if (newYearEntitlementAccrual.IsNew)
						{
							newAccruals.Add(newYearEntitlementAccrual);
						}
	                }
	                else
	                {
						newYearEntitlementAccrual.CarryOver = decimal.Zero;
	                }
                }

                // Adding happens after the inner loop because the Where query is still enumerating
                // EntitlementAccruals during it, and changing that collection mid-enumeration
                // would break the loop.
                newAccruals.ForEach(t => employeePayrollDetails.EntitlementAccruals.Add(t));
                employeePayrollDetailsRepository.Update(uow, employeePayrollDetails);
            }
        }

        /// <summary>
        /// Does nothing when no pay run is active; the id itself is cleared later, in
        /// UpdatePayrollYearAndResetRateChangeExecutionState.
        /// </summary>
        private void DeleteActivePayRun(IUnitOfWork uow, IPayrollSettings payrollSettings)
        {
            if (payrollSettings.ActivePayRunId.HasValue)
            {
                IPayRun payRun = PayRunService.GetItemById(uow, payrollSettings.ActivePayRunId.Value);
                PayRunService.DeleteItem(uow, payRun);
            }
        }

        /// <summary>
        /// Deletes every template that GetAllItems returns, through the same unit of work.
        /// </summary>
        private void DeleteEmployeePaymentTemplates(IUnitOfWork uow)
        {
            var employeePaymentTemplates = EmployeePaymentTemplateService.GetAllItems(uow);
            foreach (var employeePaymentTemplate in employeePaymentTemplates)
            {
                EmployeePaymentTemplateService.DeleteItem(uow, employeePaymentTemplate);
            }
        }

        /// <summary>
        /// The settings are changed in memory and then saved through UpdateItem, after the unit of
        /// work is flagged as part of the close-a-year flow.
        /// </summary>
        private void UpdatePayrollYearAndResetRateChangeExecutionState(IUnitOfWork uow, IPayrollSettings payrollSettings, int newYear)
        {
            payrollSettings.ActivePayRunId = null;
            payrollSettings.CurrentYear = newYear;
            payrollSettings.SuperRateAssistantExecutionState = SuperRateAssistantState.NotExecuted;
            if (uow != null)
            {
                uow.IsCloseAYearPairollFlow = true;
            }
            PayrollSettingsService.UpdateItem(uow, payrollSettings);
            // When the new year is 2015, a boolean company property with this name is inserted
            // with the value true, unless a property by that name already exists. That check keeps
            // a repeated close from adding it twice.
            if (newYear == 2015)
            {
                var companyPropertyService = CompanyFile.Application.CreateService<ICompanyPropertyService>(CompanyFile);
                if (companyPropertyService.GetPropertyByName("2015SuperRateChangeCheck") == null)
                {
                    var property = companyPropertyService.GetNewCompanyPropertyBool("2015SuperRateChangeCheck", true);
                    companyPropertyService.InsertProperty(property);
                }
            }
        }

        /// <summary>
        /// Picks the reporting specification in effect on 1 January of newYear. If there is none,
        /// it returns and leaves the data template unchanged.
        /// </summary>
        private void UpdateElectronicReportingSpecificationTemplate(IUnitOfWork uow, int newYear)
        {
            var electronicReportingSpecificationService = (ISAPIElectronicReportingSpecificationService)CompanyFile.Application.CreateService<IElectronicReportingSpecificationService>(CompanyFile);
            var electronicReportingSpecificationDataTemplateRepository = (IElectronicReportingSpecificationDataTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIElectronicReportingSpecificationDataTemplate>();

            var ers = electronicReportingSpecificationService.GetElectronicReportingSpecification(uow, new DateTime(newYear, 1, 1));

            if (ers == null)
                return;

            var dataTemplateId = ers.ElectronicReportingSpecificationDataTemplateId;
            var dataTemplate = electronicReportingSpecificationDataTemplateRepository.GetItemById(uow, dataTemplateId);

            UpdateGeneratedDescriptionForLumpSumPayments(newYear, dataTemplate);

            electronicReportingSpecificationDataTemplateRepository.Update(uow, dataTemplate);
        }

        /// <summary>
        /// Gives the matching lines the descriptions from GetFieldDescriptionList in the order the
        /// lines appear. Only three descriptions exist, so a fourth line named Lump Sum Payments E
        /// would index past the array and throw.
        /// </summary>
        private static void UpdateGeneratedDescriptionForLumpSumPayments(int newYear, ISAPIElectronicReportingSpecificationDataTemplate template)
        {
            const string lumpSumPaymentEFieldName = "Lump Sum Payments E";
            var lumpSumPaymentESummaryFields = template.Lines.Where(l => l.Name == lumpSumPaymentEFieldName).ToList();
            var fieldDescriptionsList = GetFieldDescriptionList(newYear);

            var count = 0;
            foreach (var lumpSumPaymentSummaryField in lumpSumPaymentESummaryFields)
            {
                ((ISAPIStandardPaymentSummaryField)lumpSumPaymentSummaryField).GeneratedDescription = fieldDescriptionsList[count];
                count++;
            }
        }

        /// <summary>
        /// Example for year 2016: "Accrued in 2014-2015", "Accrued in 2013-2014", "Accrued prior to
        /// 1/7/2013".
        /// </summary>
        private static string[] GetFieldDescriptionList(int year)
        {
            var twoYearsAgo = $"Accrued in {year - 2}-{year - 1}";
            var threeYearsAgo = $"Accrued in {year - 3}-{year - 2}";
            var yearBeforeThat = $"Accrued prior to 1/7/{year - 3}";

            return new[]
            {
                twoYearsAgo,
                threeYearsAgo,
                yearBeforeThat
            };
        }

    }

    #endregion
}
