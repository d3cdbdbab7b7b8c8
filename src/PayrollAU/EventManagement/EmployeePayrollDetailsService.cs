namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Common;
    using VALNEVIK.Framework.Activation;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Collaboration;
    using VALNEVIK.Huxley.API.Collaboration.Requests;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Enums.Payroll;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.API.Services.PayrollAU;
    using VALNEVIK.Huxley.API.Services.TimeBilling;
    using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
    using VALNEVIK.Huxley.DataAccessLayer;
    using VALNEVIK.Huxley.DataAccessLayer.Core;
    using VALNEVIK.Huxley.DataAccessLayer.Helpers;
    using VALNEVIK.Huxley.Services.API.Context;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
    using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Context;
    using VALNEVIK.Huxley.Services.Core;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.General;
    using VALNEVIK.Huxley.Utilities.Logging;
    using VALNEVIK.Huxley.Utilities.Payroll;
    using VALNEVIK.Huxley.ValidationFramework;

    using ServiceInfoVOCollection = System.Collections.Generic.IEnumerable<VALNEVIK.Huxley.API.Collaboration.ServiceInfoVO>;
    using Severity = VALNEVIK.Huxley.API.Core.Validation.Severity;
    using IValidationResult = VALNEVIK.Huxley.API.Core.Validation.IValidationResult;
    #endregion

    /// <summary>
    /// Encapsulates implementation of all services related to EmployeePayrollDetails
    /// </summary>
    [RegisterProfiledType(typeof(IEmployeePayrollDetailsService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntEmployeePayrollDetailsService))]
    public class EmployeePayrollDetailsService :
        BusinessObjectService<IEmployeePayrollDetails, ISAPIEmployeePayrollDetails>,
        ISAPIEmployeePayrollDetailsService,
        IIntEmployeePayrollDetailsService
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsService"/> class.
        /// </summary>
        /// <param name="cf">The company file this service will work with.</param>
        public EmployeePayrollDetailsService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        #region Private Methods

        private IPayrollSettings GetPayrollSettings()
        {
            return CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile).GetPayrollSettings();
        }

        #endregion

        #region IDeletingService Members

        /// <summary>
        /// Delete the specified entity by Id        
        /// </summary>
        /// <param name="itemToDelete">The identifier of the item to be deleted.</param>
        void IDeletingService.DeleteItem(int itemToDelete)
        {
            // Payroll details are owned by the employee card. Direct deletion through this
            // interface is refused so that the record can only go when the card is deleted.
            throw new NotSupportedException("Employee Payroll Details can only be deleted by deleting Employee Card");
        }

        bool IDeletingService.DeleteItem(int itemToDelete, out IEnumerable<IValidationResult> results)
        {
            throw new NotSupportedException("Employee Payroll Details can only be deleted by deleting Employee Card");
        }

        #endregion

        void ISAPIEmployeePayrollDetailsService.DeleteItem(int itemToDelete)
        {
            DeleteItem(itemToDelete);
        }

        bool ISAPIEmployeePayrollDetailsService.DeleteItem(int itemToDelete, out IEnumerable<IValidationResult> results)
        {
            return DeleteItem(itemToDelete, out results);
        }

        #region Validations

        /// <summary>
        /// Checks if the entity can be updated
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="entity">The entity to be updated.</param>
        /// <returns>Returns true if the validation is successful; otherwise false.</returns>
        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IEmployeePayrollDetails entity)
        {
            // The base class results come first, and every check below adds its error
            // independently. This means one update can report several errors.
            var results = new List<IValidationResult>(base.PerformUpdateValidation(ds, entity));

            if (IsReferenceByPaymentTemplate(ds, entity))
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = entity,
                            Code = ValidationCodes.EmployeePayrollDetailsCannotBeChangedBecausePaymentTemplateReferesIt,
                            Severity =
                                Severity.Error
                        });
            }

            // The entity must also implement ISAPIEmployeePayrollDetails, or this cast throws. The
            // InitialLoadedLines property used in the checks is only reachable through that
            // interface.
            if (AreDeletedLinesReferencedByTimesheetEntry(ds, (ISAPIEmployeePayrollDetails)entity))
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = entity,
                            Code = ValidationCodes.EmployeePayrollDetailsCannotBeChangedBecauseTimesheetReferesIt,
                            Severity =
                                Severity.Error
                        });
            }

            if (AreDeletedLinesReferencedByActivitySlip(ds, (ISAPIEmployeePayrollDetails)entity))
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = entity,
                            Code = ValidationCodes.EmployeePayrollDetailsCannotBeChangedBecauseActivitySlipReferesIt,
                            Severity =
                                Severity.Error
                        });
            }

            if (AreDeletedLinesReferencedByActivitySlip(ds, (ISAPIEmployeePayrollDetails)entity))
            {
                results.Add(
                    new ValidationResult
                    {
                        BusinessObject = entity,
                        Code = ValidationCodes.EmployeePayrollDetailsCannotBeChangedBecauseActivitySlipReferesIt,
                        Severity = Severity.Error,
                    });
            }

            if (!ValidateJobIdExists(ds, (ISAPIEmployeePayrollDetails)entity))
            {
                results.Add(
                    new ValidationResult
                    {
                        BusinessObject = entity,
                        Code = ValidationCodes.JobMissingFromEmployeePayrollDetail,
                        Severity = Severity.Error,
                    });
            }


            return results;
        }

        /// <summary>
        /// Checks if the entity can be deleted
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="itemToDelete">The entity to delete.</param>
        /// <returns>Returns true if the validation is successful; otherwise false.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IEmployeePayrollDetails itemToDelete)
        {
            var results = new List<IValidationResult>();

            // Only one error is ever reported here. A template reference takes precedence, and the
            // payment event check runs only when no template refers to the employee. Both checks
            // go by EmployeeId, not by the details record's own id.
            if (IsReferenceByPaymentTemplate(ds, itemToDelete))
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.EmployeePayrollDetailsCannotBeDeletedBecausePaymentTemplateReferesIt,
                            Severity = Severity.Error
                        });
            }
            else if (IsReferencedByEmployeePaymentEvent(ds, itemToDelete))
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.EmployeePayrollDetailsCannotBeDeletedBecausePaymentEventReferesIt,
                            Severity = Severity.Error
                        });
            }

            return results;
        }

        private bool IsReferenceByPaymentTemplate(IDataSession ds, IEmployeePayrollDetails entity)
        {
            IEmployeePaymentTemplateService employeePaymentTemplateService = ((ICompanyFile)CompanyFile).Application.CreateService<IEmployeePaymentTemplateService>(CompanyFile);
            return ((ISAPIEmployeePaymentTemplateService)employeePaymentTemplateService).HasReferenceToEmployee(ds, entity.EmployeeId);
        }

        /// <summary>
        /// Validate if the job of the employeepayrolldetail yet exists.
        /// </summary>
        /// <param name="ds">Dataservice object.</param>
        /// <param name="entity">EmployeePayrollDetail object.</param>
        /// <returns>boolean update</returns>
        private bool ValidateJobIdExists(IDataSession ds, ISAPIEmployeePayrollDetails entity)
        {
            var jobService = (ISAPIJobService)((ICompanyFile)this.CompanyFile).Application.CreateService<IJobService>(this.CompanyFile);

            // for each of the financial standart pay lines
            foreach (var finPayLine in entity.StandardPay.OfType<EmployeePayrollDetailsFinancialLine>().Where(l => l.JobId != null))
            {	// check if job still exists
                // One missing job on any financial line that carries a JobId fails the whole
                // check. Lines with no job are never looked up.
                if (!jobService.ItemExists(ds, finPayLine.JobId.Value))
                {
                    return false;	// exit update validation
                }
            }

            return true;
        }

        /// <summary>
        /// Are deleted lines are now referenced by timesheet
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="entity">The employee payroll detail.</param>
        /// <returns>True if referenced; false otherwise.</returns>
        private bool AreDeletedLinesReferencedByTimesheetEntry(IDataSession ds, ISAPIEmployeePayrollDetails entity)
        {
            // This is a deferred query. It is evaluated again on every Contains call below, so it
            // always reflects the current StandardPay.
            var newLines = entity.StandardPay.Select(l => l.Id);
            bool isReferencedByTimesheet = false;
            var timesheetEntryService = (ISAPITimesheetEntryService)((ICompanyFile)this.CompanyFile).Application.CreateService<ITimesheetEntryService>(this.CompanyFile);

            // A line counts as deleted when it was loaded with the record but its Id is no longer
            // among the edited StandardPay lines. Only hourly wages lines are checked. The first
            // one still referenced by a timesheet entry for this employee is enough to block the
            // change.
            foreach (var hourlyWagesLine in entity.InitialLoadedLines.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Where(l => !newLines.Contains(l.Id)))
            {
                if (timesheetEntryService.HasReferenceToPayrollCategoryForEmployee(ds, entity.EmployeeId, hourlyWagesLine.HourlyWagesPayrollCategoryId))
                {
                    isReferencedByTimesheet = true;
                    break;
                }
            }

            return isReferencedByTimesheet;
        }
        /// <summary>
        /// Are deleted lines are now referenced by activity slips
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="entity">The employee payroll detail.</param>
        /// <returns>True if referenced; false otherwise.</returns>
        private bool AreDeletedLinesReferencedByActivitySlip(IDataSession ds, ISAPIEmployeePayrollDetails entity)
        {
            var newLines = entity.StandardPay.Select(l => l.Id);
            bool isReferencedByActivitySlip = false;
            var activitySlipService = (ISAPIActivitySlipService)((ICompanyFile)this.CompanyFile).Application.CreateService<IActivitySlipService>(this.CompanyFile);

            // This is the same rule as the timesheet check, applied to activity slips. Removed
            // hourly wages lines whose category is still used on a slip for this employee block
            // the update.
            foreach (var hourlyWagesLine in entity.InitialLoadedLines.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Where(l => !newLines.Contains(l.Id)))
            {
                if (activitySlipService.HasReferenceToPayrollCategoryForEmployee(ds, entity.EmployeeId, hourlyWagesLine.HourlyWagesPayrollCategoryId))
                {
                    isReferencedByActivitySlip = true;
                    break;
                }
            }

            return isReferencedByActivitySlip;
        }

        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, IEmployeePayrollDetails entity)
        {
            IEmployeePaymentEventService employeePaymentEventService = ((ICompanyFile)CompanyFile).Application.CreateService<IEmployeePaymentEventService>(CompanyFile);
            return ((ISAPIEmployeePaymentEventService)employeePaymentEventService).HasReferenceToEmployee(ds, entity.EmployeeId);
        }

        #endregion

        #region Service Event Notification

        /// <summary>
        /// Occurs when an entity has been updated.
        /// </summary>
        /// <param name="ds">The data session used to perform the update.</param>
        /// <param name="item">The item updated.</param>
        protected override void OnUpdateItem(IDataSession ds, IEmployeePayrollDetails item)
        {
            /*Delete Terminated Payment Summaries when changing to Hourly*/
            if (item.EmploymentBasis == EmploymentType.Hourly)
            {
                this.DeleteEmployeePaymentSummaries(ds, item);
            }

        }

        /// <summary>
        /// Occurs when a new entity has been created.
        /// </summary>
        /// <param name="item">The item created.</param>
        protected override void OnItemCreated(IEmployeePayrollDetails item)
        {
            // get payroll settings
            IPayrollSettings settings = GetPayrollSettings();
            // When there are no payroll settings, the work-week hours, the default fund and the
            // standard pay lines are all left unset. The account and tax table defaults below are
            // still applied.
            if (settings != null)
            {
                item.WeeklyPayPeriodHours = settings.HoursInWorkWeek;
                item.SuperannuationFundId = settings.DefaultSuperannuationFundId;

                // generate standart pay lines
                FillStandardPayLines(item);
            }

            // Default Employee Card wages expense account
            IDefaultAccountSetting defaultAccount = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PayrollWages);
            // The wages expense account is only set when a PayrollWages default exists and it
            // actually names an account. Otherwise the field is left as created.
            if (defaultAccount != null)
            {
                // Fixed to a possible null value
                if (defaultAccount.AccountId.HasValue)
                {
                    item.WagesExpenseAccountId = defaultAccount.AccountId.Value;
                }

            }

            // Ntz - Default the Wages Expense Account to the First Label.
            if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.NewZealand)
            {
                IAccountService accountService = CompanyFile.Application.CreateService<IAccountService>(CompanyFile);
                IAccount defaultLabelAccount = accountService.GetDetailAccounts().FirstOrDefault(e => e.AccountType == AccountType.Label);
                if (defaultLabelAccount != null)
                {
                    item.WagesExpenseAccountId = defaultLabelAccount.Id;
                }
            }

            // Default Employee Card tax table
            ITaxTableService taxTableService = CompanyFile.Application.CreateService<ITaxTableService>(CompanyFile);
            // The default tax table is found by this exact description. When no table has that
            // description, TaxTableId is left unchanged.
            ITaxTable defaultTaxTable = taxTableService.GetTaxTableByDescription("Tax Free Threshold");
            if (defaultTaxTable != null)
            {
                item.TaxTableId = defaultTaxTable.Id;
            }
        }

        /// <summary>
        /// Occurs before an item deletion has taken place.
        /// </summary>
        /// <param name="ds">The data session that will perform the delete.</param>
        /// <param name="itemToDelete">The item to delete.</param>
        protected override void OnBeforeItemDelete(IDataSession ds, IEmployeePayrollDetails itemToDelete)
        {
            ISAPIEmployeePayrollCategoryRegistersService employeePayrollCategoryRegistersService = (ISAPIEmployeePayrollCategoryRegistersService)((ICompanyFile)CompanyFile).Application.CreateService<IEmployeePayrollCategoryRegistersService>(CompanyFile);

            // Delete liability registers
            foreach (var liabilityRegister in employeePayrollCategoryRegistersService.GetRegistersByEmployeePayrollDetails(ds, new [] { itemToDelete.Id }))
            {
                employeePayrollCategoryRegistersService.DeleteItem(ds, liabilityRegister);
            }

            // Delete history amounts
            DeleteEmployeePaymentSummaries(ds, itemToDelete);
        }

        private void DeleteEmployeePaymentSummaries(IDataSession ds, IEmployeePayrollDetails itemToDelete)
        {
            IEmployeePaymentSummaryRepository employeePaymentSummaryRepository = (IEmployeePaymentSummaryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePaymentSummary>();
            // The session must be an IUnitOfWork, because the repository works only with that type
            // and this cast throws otherwise.
            foreach (var employeeSummary in employeePaymentSummaryRepository.GetEmployeePaymentSummariesByPayrollDetails((IUnitOfWork)ds, itemToDelete.Id))
            {
                employeePaymentSummaryRepository.Delete((IUnitOfWork)ds, employeeSummary);
            }
        }

        private void FillStandardPayLines(IEmployeePayrollDetails details)
        {
            // Add a wages line with zero amount
            IWagesPayrollCategory item = CompanyFile.Application.CreateService<IWagesPayrollCategoryService>(CompanyFile).GetSystemSalaryWages();
            
            // Every default line is optional. A missing system salary category, an empty tax
            // category list, or a missing superannuation category simply leaves that line out.
            if (item != null)
            {
                IEmployeePayrollDetailsLine payLine = this.CreateNewLine(item);
                details.StandardPay.Add(payLine);
            }

            // Add a tax line with zero amount
            var taxService = CompanyFile.Application.CreateService<ITaxPayrollCategoryService>(CompanyFile);
            IEnumerable<ITaxPayrollCategory> items = taxService.GetAllItems(); 

            if (items != null && items.Any())
            {
                // The first tax category in the order the service returns them is the one used.
                IEmployeePayrollDetailsTaxLine taxLine = this.CreateNewTaxLine(items.First());
                details.StandardPay.Add(taxLine);
            }

            var superannuationExpenseService = CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile);
            // The category is matched by exact, case-sensitive description. Its line is only added
            // when StandardPay has no superannuation expense line for that category yet, so that
            // no duplicate is created.
            var superannuationGuaranteeCategory = superannuationExpenseService.GetSuperannuationGuaranteeCategories().FirstOrDefault(c => string.Equals(c.Description, "Superannuation Guarantee", StringComparison.Ordinal));
            if (superannuationGuaranteeCategory != null &&
                !details.StandardPay.OfType<IEmployeePayrollDetailsSuperannuationExpenseLine>().Any(line => line.SuperannuationExpensePayrollCategoryId == superannuationGuaranteeCategory.Id))
            {
                var superannuationLine = this.GetNewSuperannuationExpenseLine();
                superannuationLine.SuperannuationExpensePayrollCategoryId = superannuationGuaranteeCategory.Id;
                details.StandardPay.Add(superannuationLine);
            }
        }

        private IEmployeePayrollDetailsLine CreateNewLine(IWagesPayrollCategory category)
        {
            IEmployeePayrollDetailsLine res = this.GetNewSalaryLine();
            
            // this default seems to be required for the nonprovided amount case on save
            res.Amount = decimal.Zero;
            res.SalaryWagesPayrollCategoryId = category.Id;

            return res;
        }

        private IEmployeePayrollDetailsTaxLine CreateNewTaxLine(ITaxPayrollCategory category)
        {
            IEmployeePayrollDetailsTaxLine res = this.GetNewTaxLine();
            res.TaxPayrollCategoryId = category.Id;
            
            return res;
        }

        #endregion

        #region State Management Interface and Helper

        /// <summary>
        /// Gets blank  EmployeePayrollDetailsLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsLine.</returns>
        public IEmployeePayrollDetailsLine GetNewSalaryLine()
        {
            return EmployeePayrollDetailsRepository.GetNewSalaryLine();
        }


        /// <summary>
        /// Gets blank EmployeePayrollDetailsHourlyWagesLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsHourlyWagesLine.</returns>
        public IEmployeePayrollDetailsHourlyWagesLine GetNewHourlyLine()
        {
            return EmployeePayrollDetailsRepository.GetNewHourlyLine();
        }



        /// <summary>
        /// Gets blank EmployeePayrollDetailsDeductionLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsDeductionLine.</returns>
        public IEmployeePayrollDetailsDeductionLine GetNewDeductionLine()
        {
            return EmployeePayrollDetailsRepository.GetNewDeductionLine();
        }

        /// <summary>
        /// Gets blank instance of IEmployeePayrollDetailsEntitlementLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsEntitlementLine.</returns>
        public IEmployeePayrollDetailsEntitlementLine GetNewEntitlementLine()
        {
            return EmployeePayrollDetailsRepository.GetNewEntitlementLine();
        }


        /// <summary>
        /// Gets blank  EmployeePayrollDetailsExpenseLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsExpenseLine.</returns>
        public IEmployeePayrollDetailsExpenseLine GetNewExpenseLine()
        {
            return EmployeePayrollDetailsRepository.GetNewExpenseLine();
        }




        /// <summary>
        /// Gets blank instance of IEmployeePayrollDetailsUserDefinedDeductionLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsUserDefinedDeductionLine.</returns>
        public IEmployeePayrollDetailsUserDefinedDeductionLine GetNewUserDefinedDeductionLine()
        {
            return EmployeePayrollDetailsRepository.GetNewUserDefinedDeductionLine();
        }

        /// <summary>
        /// Gets blank  EmployeePayrollDetailsUserDefinedEntitlementLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsUserDefinedEntitlementLine.</returns>
        public IEmployeePayrollDetailsUserDefinedEntitlementLine GetNewUserDefinedEntitlementLine()
        {
            return EmployeePayrollDetailsRepository.GetNewUserDefinedEntitlementLine();
        }

        /// <summary>
        /// Gets blank EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine.</returns>
        public IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine()
        {
            return EmployeePayrollDetailsRepository.GetNewSuperannuationDeductionAfterTaxLine();
        }


        /// <summary>
        /// Gets blank  EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine.</returns>
        public IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine()
        {
            return EmployeePayrollDetailsRepository.GetNewSuperannuationDeductionBeforeTaxLine();
        }

        /// <summary>
        /// Gets blank  EmployeePayrollDetailsSuperannuationExpenseLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsSuperannuationExpenseLine.</returns>
        public IEmployeePayrollDetailsSuperannuationExpenseLine GetNewSuperannuationExpenseLine()
        {
            return EmployeePayrollDetailsRepository.GetNewSuperannuationExpenseLine();
        }


        /// <summary>
        /// Gets blank  EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine.</returns>
        public IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine GetNewUserDefinedSuperannuationDeductionAfterTaxLine()
        {
            return EmployeePayrollDetailsRepository.GetNewUserDefinedSuperannuationDeductionAfterTaxLine();
        }

        /// <summary>
        /// Gets blank  EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine.</returns>
        public IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine GetNewUserDefinedSuperannuationDeductionBeforeTaxLine()
        {
            return EmployeePayrollDetailsRepository.GetNewUserDefinedSuperannuationDeductionBeforeTaxLine();
        }


        /// <summary>
        /// Gets blank  EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine
        /// </summary>
        /// <returns>An instance of IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine. </returns>
        public IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine GetNewUserDefinedSuperannuationExpenseLine()
        {
            return EmployeePayrollDetailsRepository.GetNewUserDefinedSuperannuationExpenseLine();
        }


        /// <summary>
        /// Gets an EmployeePayrollDetailsSummary by employee.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <returns>Returns EmployeePayrollDetailsSummary.</returns>
        public IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(int employeeId)
        {
            // Authorization is checked only in this overload. The overload that takes a session
            // skips it and relies on the caller.
            Authorize();
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetEmployeePayrollDetailsByEmployee(ds, employeeId);
            }
        }

        /// <summary>
        /// Gets an EmployeePayrollDetailsSummary by employee.
        /// </summary>
        /// <param name="dataSession">The data session.</param>
        /// <param name="employeeId">The employee identifier.</param>
        /// <returns>Returns EmployeePayrollDetailsSummary.</returns>
        public IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(IDataSession dataSession, int employeeId)
        {
            return EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsByEmployee(dataSession, employeeId);
        }

        private IEmployeePayrollDetailsRepository EmployeePayrollDetailsRepository
        {
            get
            {
                // The base Repository is expected to be an IEmployeePayrollDetailsRepository, and
                // this cast throws if it is not.
                return (IEmployeePayrollDetailsRepository)Repository;
            }
        }

        public IEmployeePayrollDetailsTaxLine GetNewTaxLine()
        {
            return this.EmployeePayrollDetailsRepository.GetNewTaxLine();
        }


        /// <summary>
        /// Has reference to deduction payroll category
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="deductionPayrollCategoryId"> The deduction payroll category id</param>
        /// <returns> True/False</returns>
        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId)
        {
            return
                EmployeePayrollDetailsRepository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        /// <summary>
        /// Has reference to entitlement payroll category
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="entitlementPayrollCategoryId"> The entitlement payroll category id</param>
        /// <returns> True/False</returns>
        public bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId)
        {
            return
                EmployeePayrollDetailsRepository.HasReferenceToEntitlementPayrollCategory(
                    session,
                    entitlementPayrollCategoryId);
        }

        /// <summary>
        /// Has reference to wages payroll category
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="wagesPayrollCategoryId"> The wages payroll category id</param>
        /// <returns> True/False</returns>
        public bool HasReferenceToWagesPayrollCategory(IDataSession session, int wagesPayrollCategoryId)
        {
            return
                EmployeePayrollDetailsRepository.HasReferenceToWagesPayrollCategory(
                    session,
                    wagesPayrollCategoryId);
        }

        /// <summary>
        /// Remove references to accrual accounts that were deleted.
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="entitlementPayrollCategoryId">The id of the update/deleted category.</param>
        public void RemoveReferencedEntitlementAccruals(IDataSession ds, int entitlementPayrollCategoryId)
        {
            foreach (ISAPIEmployeePayrollDetails details in EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsByReferencedEntitlementAccrualsPayrollCategory(ds, entitlementPayrollCategoryId))
            {
                // Remove the entitlement accrual from all the details.
                foreach (IEmployeePayrollDetailsEntitlementAccrual ea in details.EntitlementAccruals.Where(ea => ea.EntitlementPayrollCategoryId == entitlementPayrollCategoryId).ToList())
                {
                    details.EntitlementAccruals.Remove(ea);
                }

                // Update the employee
                EmployeePayrollDetailsRepository.Update((IUnitOfWork)ds, details);
            }
        }

        /// <summary>
        /// Has reference to expense payroll category
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="expensePayrollCategoryId"> The expense payroll category id</param>
        /// <returns> True/False</returns>
        public bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId)
        {
            return EmployeePayrollDetailsRepository.HasReferenceToExpensePayrollCategory(session, expensePayrollCategoryId);
        }

        /// <summary>
        /// Has reference to employment classification ?
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="employmentClassificationId">The employment classification identifier.</param>
        /// <returns>True if referenced; otherwise false.</returns>
        public bool HasReferencedToEmploymentClassification(IDataSession session, int employmentClassificationId)
        {
            return EmployeePayrollDetailsRepository.HasReferencedToEmploymentClassification(session, employmentClassificationId);
        }

        /// <summary>
        /// Has reference to superannuation payroll category
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="superannuationPayrollCategoryId">The superannuation payroll category identifier.</param>
        /// <returns> True/False</returns>
        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            return EmployeePayrollDetailsRepository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        /// <summary>
        /// Removes an employment classification reference
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="employmentClassificationId">The employment classification id.</param>
        public void RemoveEmploymentClassificationReferenced(IDataSession ds, int employmentClassificationId)
        {
            foreach (ISAPIEmployeePayrollDetails epd in EmployeePayrollDetailsRepository.GetByEmploymentClassification(ds, employmentClassificationId))
            {
                epd.EmploymentClassificationId = null;
                EmployeePayrollDetailsRepository.Update((IUnitOfWork)ds, epd);
            }
        }

        /// <summary>
        /// Removes all job references to update epd record
        /// </summary>
        /// <param name="ds"> The data session </param>
        /// <param name="jobId"> The job id  </param>
        public void RemoveJobReferenced(IDataSession ds, int jobId)
        {
            var standardPay = this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithJobId(ds, jobId);
            // An empty result means no standard pay line uses the job, so nothing needs to be
            // saved.
            if (standardPay.IsEmpty())
            {
                // If the job is not referenced in any standard pay for any employee
                // Don't do anything.
                return;
            }
            foreach (var employee in standardPay)
            {
                // Only financial lines that point at this job lose it. Other lines and their jobs
                // are untouched.
                foreach (var empPayRoll in employee.StandardPay.OfType<EmployeePayrollDetailsFinancialLine>().Where(l => l.JobId != null && l.JobId == jobId))
                {
                    empPayRoll.Job = null;
                }

                this.EmployeePayrollDetailsRepository.Update((IUnitOfWork)ds, employee);
            }
        }

        /// <summary>
        /// Has reference to superannuation fund
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="superannuationFundId">The superannuation fund id.</param>
        /// <returns>True if referenced; otherwise false.</returns>
        public bool HasReferencedToSuperannuationFund(IDataSession session, int superannuationFundId)
        {
            return EmployeePayrollDetailsRepository.HasReferencedToSuperannuationFund(session, superannuationFundId);
        }

        /// <summary>
        /// Has reference to account.
        /// </summary>
        /// <param name="session">The data session to use.</param>
        /// <param name="accountId">The account id.</param>
        /// <returns>True if referenced; otherwise false.</returns>
        public bool HasReferenceToAccount(IDataSession session, int accountId)
        {
            return EmployeePayrollDetailsRepository.HasReferenceToAccount(session, accountId);
        }

        /// <summary>
        /// Removes any reference to a superannuation fund from associated employee payroll details.
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="superannuationFundId">The superannuation fund id.</param>
        public void RemoveSuperannuationFundReferenced(IDataSession ds, int superannuationFundId)
        {
            foreach (ISAPIEmployeePayrollDetails epd in EmployeePayrollDetailsRepository.GetBySuperannuationFund(ds, superannuationFundId))
            {
                epd.SuperannuationFundId = null;
                EmployeePayrollDetailsRepository.Update((IUnitOfWork)ds, epd);
            }
        }

        /// <summary>
        /// Determines whether [has reference to category] [the specified session].
        /// </summary>
        /// <param name="session">The data session.</param>
        /// <param name="categoryId">The category identifier.</param>
        /// <returns>True if referenced; otherwise false.</returns>
        public bool HasReferencedToCategory(IDataSession session, int categoryId)
        {
            return EmployeePayrollDetailsRepository.HasReferencedToCategory(session, categoryId);
        }

        /// <summary>
        /// Removes any reference to a category
        /// </summary>
        /// <param name="ds">The data session.</param>
        /// <param name="categoryId">The category identifier.</param>
        public void RemoveCategoryReferenced(IDataSession ds, int categoryId)
        {
            foreach (ISAPIEmployeePayrollDetails epd in EmployeePayrollDetailsRepository.GetByEmployeeCategory(ds, categoryId))
            {
                epd.CategoryId = null;
                // Unlike the other Remove methods, which save through the repository, this one
                // goes through the service's update without validation. Clearing the category is
                // therefore not blocked by the template, timesheet or job checks.
                this.UpdateItemWithNoValidation(ds, epd);
            }
        }

        /// <summary>
        /// Construct an instance of IEmployeeTerminationDetails (primarily to bridge between the web and logic layers)
        /// </summary>
        /// <param name="terminationDate">Termination date</param>
        /// <returns>Blank IEmployeeTerminationDetails object</returns>
        public IEmployeeTerminationDetails GetNewEmployeeTerminationDetailsVO(DateTime terminationDate)
        {
            // New termination details always start with the Terminate method. Only the date comes
            // from the caller.
            EmployeeTerminationDetailsVO details = new EmployeeTerminationDetailsVO(terminationDate)
            {
                TerminationMethod = EmployeeTerminationMethod.Terminate,
            };
  
            return details;
        }

        /// <summary>
        /// Returns a new IBasicPayrollCategoryRef
        /// </summary>
        /// <param name="payrollCategoryId">Id of the PayrollCategory</param>
        /// <param name="type">Type of the payroll category</param>
        /// <returns>New IBasicPayrollCategoryRef object</returns>
        public IBasicPayrollCategoryRef GetNewBasicPayrollCategoryRefVO(int payrollCategoryId, PayrollCategoryType type)
        {
            return new BasicPayrollCategoryRefVO { PayrollCategoryId = payrollCategoryId, PayrollCategoryTypeEnum = type };
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with wages detail line.</returns>
        public IEnumerable<int> GetEmployeesWithWagesDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithWagesDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with tax detail line.</returns>
        public IEnumerable<int> GetEmployeesWithTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithTaxDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with expense detail line.</returns>
        public IEnumerable<int> GetEmployeesWithExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithExpenseDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with entitlement detail line.</returns>
        public IEnumerable<int> GetEmployeesWithEntitlementDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithEntitlementDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with deduction detail line.</returns>
        public IEnumerable<int> GetEmployeesWithDeductionDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithDeductionDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with super expense detail line.</returns>
        public IEnumerable<int> GetEmployeesWithSuperExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithSuperExpenseDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with super deduction after tax detail line.</returns>
        public IEnumerable<int> GetEmployeesWithSuperDeductionAfterTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithSuperDeductionAfterTaxDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll detail ids based on the payroll category reference.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <returns>Ids of employee payroll details with super deduction before tax detail line.</returns>
        public IEnumerable<int> GetEmployeesWithSuperDeductionBeforeTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesWithSuperDeductionBeforeTaxDetailLine(ds, payrollCategoryRef);
            }
        }

        /// <summary>
        /// Calculates the standard pay, based on the hours submitted on the timesheet.
        /// </summary>
        /// <param name="hourlyWagesLine">The hourly wages line.</param>
        /// <param name="item">The wages payroll category.</param>
        /// <param name="employeePayrollDetail">The employee payroll details</param>
        // ReSharper disable once SuggestBaseTypeForParameter
        public decimal RecalculateStandardPay(IEmployeePayrollDetailsHourlyWagesLine hourlyWagesLine, IWagesPayrollCategory item, IEmployeePayrollDetails employeePayrollDetail)
        {
            decimal stdPayAmount = 0;
            // A User pay rate takes the category's FixedHourlyPayRate as it is, with no multiplier
            // and no employee rate. Any other rate needs the employee details. When those are
            // null, the per-hour amount stays 0 and the method returns 0.
            if (item.PayRate == HourlyWagesPayRate.User)
            {
                stdPayAmount = item.FixedHourlyPayRate;
            }
            else if (employeePayrollDetail != null)
            {
                // For salaried staff the hourly rate is derived from the annual salary. For
                // example, an AnnualSalary of 52000, with a frequency that gives 52 pays a year
                // and 40 WeeklyPayPeriodHours, comes to 52000 / 52 / 40 = 25 an hour. Decimal
                // division throws DivideByZeroException when WeeklyPayPeriodHours is zero or when
                // the pays-per-year figure is zero.
                decimal hourlyRate = employeePayrollDetail.PayBasis == EmployeePayBasis.Hourly ? employeePayrollDetail.HourlyRate
                    : employeePayrollDetail.AnnualSalary / PayrollUtility.NumberOfPaysPerYear((int)employeePayrollDetail.PayFrequency) / employeePayrollDetail.WeeklyPayPeriodHours;
                // The multiplier scales the base rate. For example, a PayRateMultiplier of 1.5 on
                // a 25 hourly rate gives 37.5 per hour.
                stdPayAmount = item.PayRateMultiplier * hourlyRate;
            }
          
            // The per-hour amount times the hours is rounded to cents, with halves going away from
            // zero. For example, 37.5 × 7.25 = 271.875 becomes 271.88, and -271.875 becomes
            // -271.88.
            return Math.Round(stdPayAmount * hourlyWagesLine.Hours, 2, MidpointRounding.AwayFromZero);
        }

        public void UpdateEmployeesWithPayrollDetailLine(
            IBasicPayrollCategoryRef payrollCategoryRef, IEnumerable<int> removeFromEmployees, IEnumerable<int> addToEmployees)
        {
            IEnumerable<ISAPIEmployeePayrollDetails> removeFromEPD;
            IEnumerable<ISAPIEmployeePayrollDetails> addToEPD;
            // The records are loaded in a session that is closed before they are changed. The
            // edits are made on the detached objects and saved afterwards through UpdateItems.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                removeFromEPD = EmployeePayrollDetailsRepository.GetByEmployeeIds(ds, removeFromEmployees);
                addToEPD = EmployeePayrollDetailsRepository.GetByEmployeeIds(ds, addToEmployees);
            }


            foreach (ISAPIEmployeePayrollDetails r in removeFromEPD)
            {
                // Only the first line that matches the category is removed from each employee.
                // Records with no matching line are still passed on to the update below.
                IEmployeePayrollDetailsLineBase cat = FindPayrollDetailsLine(r.StandardPay, payrollCategoryRef);
                if (cat != null)
                {
                    r.StandardPay.Remove(cat);
                }
            }

            foreach (ISAPIEmployeePayrollDetails r in addToEPD)
            {
                // Passing null for the wages category makes GetPayrollDetailsLine load it again
                // for every employee. For a Wages ref with an unknown category id, that call
                // throws before any record is saved.
                IEmployeePayrollDetailsLineBase pd = GetPayrollDetailsLine(payrollCategoryRef, r.Id, null);
                if (pd != null)
                {
                    r.StandardPay.Add(pd);
                }
            }

            // The update is skipped when no records were found for a list. The remove list is
            // saved before the add list.
            if (removeFromEPD.Count() > 0)
            {
                UpdateItems(removeFromEPD.Cast<IEmployeePayrollDetails>());
            }

            if (addToEPD.Count() > 0)
            {
                UpdateItems(addToEPD.Cast<IEmployeePayrollDetails>());
            }
        }

        private IEmployeePayrollDetailsLineBase FindPayrollDetailsLine(IList<IEmployeePayrollDetailsLineBase> lines, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            IEmployeePayrollDetailsLineBase cat = null;
            foreach (IEmployeePayrollDetailsLineBase l in lines)
            {
                // The first line whose type fits the category type and whose PayrollCategoryId
                // matches wins, and the search stops there. A Wages ref can match either a salary
                // line or an hourly wages line. For the superannuation types, the standard and
                // user-defined variants are both accepted. When nothing matches, the result is
                // null.
                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Wages && l is EmployeePayrollDetailsLine)
                {
                    if (((EmployeePayrollDetailsLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Wages && l is EmployeePayrollDetailsHourlyWagesLine)
                {
                    if (((EmployeePayrollDetailsHourlyWagesLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Tax && l is EmployeePayrollDetailsTaxLine)
                {
                    if (((EmployeePayrollDetailsTaxLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Deduction && l is EmployeePayrollDetailsDeductionLine)
                {
                    if (((EmployeePayrollDetailsDeductionLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Expense && l is EmployeePayrollDetailsExpensesLine)
                {
                    if (((EmployeePayrollDetailsExpensesLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Entitlement && l is EmployeePayrollDetailsEntitlementLine)
                {
                    if (((EmployeePayrollDetailsEntitlementLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId)
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationExpense && (l is EmployeePayrollDetailsSuperannuationExpenseLine || l is EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine))
                {
                    if ((l is EmployeePayrollDetailsSuperannuationExpenseLine && ((EmployeePayrollDetailsSuperannuationExpenseLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId) ||
                        (l is EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine && ((EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId))
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationDeductionAfterTax && (l is EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine))
                {
                    if ((l is EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine && ((EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId) ||
                        (l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine && ((EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine)l).PayrollCategoryId != payrollCategoryRef.PayrollCategoryId))
                    {
                        continue;
                    }

                    cat = l;
                    break;
                }

                if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationDeductionBeforeTax && (l is EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine))
                {
                    // This branch is written the other way round from the ones above it: it takes
                    // a line when the id matches instead of skipping when it differs. The outcome
                    // is the same, so a match sets cat and ends the loop, and a mismatch falls
                    // through to the next line.
                    if ((l is EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine && ((EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine)l).PayrollCategoryId == payrollCategoryRef.PayrollCategoryId) ||
                        (l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine && ((EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine)l).PayrollCategoryId == payrollCategoryRef.PayrollCategoryId))
                    {
                        cat = l;
                        break;
                    }
                }
            }

            return cat;
        }

        /// <summary>
        /// Gets the payroll details line.
        /// </summary>
        /// <param name="payrollCategoryRef">The payroll category ref.</param>
        /// <param name="empPayrollDetailsId">The employee payroll details id.</param>
        /// <param name="entity">The payroll wages category.</param>
        /// <returns>Returns payroll details line of given payroll category ref type.</returns>
        /// <exception cref="HuxleyDataException">The wages payroll category cannot be found.</exception>
        public IEmployeePayrollDetailsLineBase GetPayrollDetailsLine(IBasicPayrollCategoryRef payrollCategoryRef, int empPayrollDetailsId, IWagesPayrollCategory entity)
        {
            IEmployeePayrollDetailsLineBase cat = null;

            if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Wages)
            {
                WagePayrollCategoryType wageType;

                // A supplied category is trusted for its WageType. Only when none is given is the
                // category loaded by id, and a missing category throws.
                if (entity != null)
                {
                    // Use the specific wages payroll category.
                    wageType = entity.WageType;
                }
                else
                {
                    // Load the wages payroll category to determine the type.
                    var wagesServices =
                        (ISAPIWagesPayrollCategoryService)CompanyFile.Application.CreateService<IWagesPayrollCategoryService>(CompanyFile);
                    using (var ds = CompanyFile.GetNewUnitOfWork(true))
                    {
                        entity = wagesServices.GetItemById(ds, payrollCategoryRef.PayrollCategoryId);
                        if (entity == null)
                        {
                            throw new HuxleyDataException(ExceptionCodes.CannotFindTheAssociatedWagesCategories);
                        }

                        wageType = entity.WageType;
                    }
                }

                // Create a wages detail line based on the category type.
                if (wageType == WagePayrollCategoryType.Salary)
                {
                    cat = new EmployeePayrollDetailsLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
                else
                {
                    cat = new EmployeePayrollDetailsHourlyWagesLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Tax)
            {
                cat = new EmployeePayrollDetailsTaxLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Deduction)
            {
                cat = new EmployeePayrollDetailsDeductionLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Expense)
            {
                cat = new EmployeePayrollDetailsExpensesLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.Entitlement)
            {
                cat = new EmployeePayrollDetailsEntitlementLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationExpense)
            {
                // IsUserDefined only affects the three superannuation types. Deduction, expense
                // and entitlement lines are always created as standard lines here. Any category
                // type not handled below returns null.
                if (payrollCategoryRef.IsUserDefined)
                {
                    cat = new EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
                else
                {
                    cat = new EmployeePayrollDetailsSuperannuationExpenseLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationDeductionAfterTax)
            {
                if (payrollCategoryRef.IsUserDefined)
                {
                    cat = new EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine { EmployeePayrollDetailsId = empPayrollDetailsId, PayrollCategoryId = payrollCategoryRef.PayrollCategoryId };
                }
                else
                {
                    cat = new EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine { EmployeePayrollDetailsId = empPayrollDetailsId, PayrollCategoryId = payrollCategoryRef.PayrollCategoryId };
                }
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnum == PayrollCategoryType.SuperannuationDeductionBeforeTax)
            {
                if (payrollCategoryRef.IsUserDefined)
                {
                    cat = new EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
                else
                {
                    cat = new EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine { PayrollCategoryId = payrollCategoryRef.PayrollCategoryId, EmployeePayrollDetailsId = empPayrollDetailsId };
                }
            }
            
            return cat;
        }

        public void ChangeDeductionLineToUserDefineLine(IDataSession ds, int deductionPayrollCategoryId)
        {
            // Only the first standard deduction line for the category is swapped in each record.
            // The replacement carries over only the category id, and no other value from the old
            // line is copied. The save skips validation so that references from templates or
            // timesheets cannot stop the swap.
            foreach (ISAPIEmployeePayrollDetails e in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithDeductionLine(ds, deductionPayrollCategoryId))
            {
                IEmployeePayrollDetailsDeductionLine pd =
                    e.StandardPay.OfType<IEmployeePayrollDetailsDeductionLine>().Where(
                        l => l.DeductionPayrollCategoryId == deductionPayrollCategoryId).
                        FirstOrDefault();

                if (pd != null)
                {
                    IEmployeePayrollDetailsUserDefinedDeductionLine l = this.GetNewUserDefinedDeductionLine();
                    l.DeductionPayrollCategoryId = pd.DeductionPayrollCategoryId;

                    e.StandardPay.Remove(pd);
                    e.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, e);
                }
            }
        }

        public void ChangeUserDefinedLineToDeductionLine(IDataSession ds, int deductionPayrollCategoryId)
        {
            // This is the reverse of the swap above, under the same rules. Only the first
            // user-defined line for the category is replaced, and only its category id carries
            // over.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithDeductionLine(ds, deductionPayrollCategoryId))
            {
                IEmployeePayrollDetailsUserDefinedDeductionLine line =
                    epd.StandardPay.OfType<IEmployeePayrollDetailsUserDefinedDeductionLine>()
                   .Where(l => l.DeductionPayrollCategoryId == deductionPayrollCategoryId).
                   FirstOrDefault();

                if (line != null)
                {
                    IEmployeePayrollDetailsDeductionLine l = this.GetNewDeductionLine();
                    l.DeductionPayrollCategoryId = line.DeductionPayrollCategoryId;

                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeEntitlementLineToUserDefineLine(IDataSession ds, int entitlementPayrollCategoryId)
        {
            // Entitlement lines follow the same rule: the first matching standard line in each
            // record becomes a user-defined line that keeps only the category id, and is saved
            // without validation.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithEntitlementLine(ds, entitlementPayrollCategoryId))
            {
                IEmployeePayrollDetailsEntitlementLine line = 
                    epd.StandardPay.OfType<IEmployeePayrollDetailsEntitlementLine>().
                    Where(l => l.EntitlementPayrollCategoryId == entitlementPayrollCategoryId)
                    .FirstOrDefault();
                if (line != null)
                {
                    IEmployeePayrollDetailsUserDefinedEntitlementLine l = this.GetNewUserDefinedEntitlementLine();
                    l.EntitlementPayrollCategoryId = line.EntitlementPayrollCategoryId;
                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeUserDefinedLineToEntitlementLine(IDataSession ds, int entitlementPayrollCategoryId)
        {
            // This reverses the entitlement swap. Only the first user-defined line for the
            // category is changed back.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithEntitlementLine(ds, entitlementPayrollCategoryId))
            {
                IEmployeePayrollDetailsUserDefinedEntitlementLine line =
                    epd.StandardPay.OfType<IEmployeePayrollDetailsUserDefinedEntitlementLine>()
                    .Where(l => l.EntitlementPayrollCategoryId == entitlementPayrollCategoryId)
                    .FirstOrDefault();
                if (line != null)
                {
                    IEmployeePayrollDetailsEntitlementLine l = this.GetNewEntitlementLine();
                    l.EntitlementPayrollCategoryId = line.EntitlementPayrollCategoryId;
                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeSuperannuationExpenseToUserDefineLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // The records are found by superannuation category, then only the first standard
            // expense line for that category is swapped. Records whose match is a different
            // superannuation line type are left unsaved.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsSuperannuationExpenseLine pdSuperannuationExpenseLine =
                epd.StandardPay.OfType<IEmployeePayrollDetailsSuperannuationExpenseLine>().Where(
                    l => l.SuperannuationExpensePayrollCategoryId == superannuationPayrollCategoryId).FirstOrDefault();

                if (pdSuperannuationExpenseLine != null)
                {
                    IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine l = this.GetNewUserDefinedSuperannuationExpenseLine();
                    l.SuperannuationExpensePayrollCategoryId = pdSuperannuationExpenseLine.SuperannuationExpensePayrollCategoryId;

                    epd.StandardPay.Remove(pdSuperannuationExpenseLine);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeUserDefineToSuperannuationExpenseLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // This reverses the superannuation expense swap, with the same first-match rule and
            // only the category id carried over.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine line =
                epd.StandardPay.OfType<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine>().Where(
                    l => l.SuperannuationExpensePayrollCategoryId == superannuationPayrollCategoryId).FirstOrDefault();

                if (line != null)
                {
                    IEmployeePayrollDetailsSuperannuationExpenseLine l = this.GetNewSuperannuationExpenseLine();
                    l.SuperannuationExpensePayrollCategoryId = line.SuperannuationExpensePayrollCategoryId;

                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeSuperannuationDeductionBeforeTaxToUserDefineLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // The same swap applies to before-tax superannuation deductions: the first standard
            // line for the category in each record becomes user-defined.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine line =
            epd.StandardPay.OfType<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine>()
            .Where(l => l.SuperannuationDeductionBeforeTaxPayrollCategoryId == superannuationPayrollCategoryId)
            .FirstOrDefault();

                if (line != null)
                {
                    IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine l = this.GetNewUserDefinedSuperannuationDeductionBeforeTaxLine();
                    l.SuperannuationDeductionBeforeTaxPayrollCategoryId = line.SuperannuationDeductionBeforeTaxPayrollCategoryId;

                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeUserDefineToSuperannuationDeductionBeforeTaxLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // This reverses the before-tax swap. Only the first user-defined line for the category
            // is changed back to a standard line.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine pdUserBeforeTax =
                    epd.StandardPay.OfType<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine>()
                    .Where(l => l.SuperannuationDeductionBeforeTaxPayrollCategoryId == superannuationPayrollCategoryId)
                    .FirstOrDefault();

                if (pdUserBeforeTax != null)
                {
                    IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine l = this.GetNewSuperannuationDeductionBeforeTaxLine();
                    l.SuperannuationDeductionBeforeTaxPayrollCategoryId = pdUserBeforeTax.SuperannuationDeductionBeforeTaxPayrollCategoryId;

                    epd.StandardPay.Remove(pdUserBeforeTax);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeSuperannuationDeductionAfterTaxToUserDefineLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // The same swap applies to after-tax superannuation deductions: the first standard
            // line for the category in each record becomes user-defined.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine line =
                    epd.StandardPay.OfType<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine>()
                    .Where(l => l.SuperannuationDeductionAfterTaxPayrollCategoryId == superannuationPayrollCategoryId)
                    .FirstOrDefault();
                if (line != null)
                {
                    IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine l = this.GetNewUserDefinedSuperannuationDeductionAfterTaxLine();
                    l.SuperannuationDeductionAfterTaxPayrollCategoryId = line.SuperannuationDeductionAfterTaxPayrollCategoryId;

                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        public void ChangeUserDefineToSuperannuationDeductionAfterTaxLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            // This reverses the after-tax swap. Only the first user-defined line for the category
            // is changed back to a standard line.
            foreach (ISAPIEmployeePayrollDetails epd in this.EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsWithSuperannuationLine(ds, superannuationPayrollCategoryId))
            {
                IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine line =
                epd.StandardPay.OfType<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine>()
                .Where(l => l.SuperannuationDeductionAfterTaxPayrollCategoryId == superannuationPayrollCategoryId)
                .FirstOrDefault();
                if (line != null)
                {
                    IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine l = this.GetNewSuperannuationDeductionAfterTaxLine();
                    l.SuperannuationDeductionAfterTaxPayrollCategoryId = line.SuperannuationDeductionAfterTaxPayrollCategoryId;

                    epd.StandardPay.Remove(line);
                    epd.StandardPay.Add(l);

                    this.UpdateItemWithNoValidation(ds, epd);
                }
            }
        }

        /// <summary>
        /// Gets a new entitlement accrual.
        /// </summary>
        /// <param name="entitlementPayrollCategoryId">The entitlement payroll category identifier.</param>
        /// <param name="payrollYear">The payroll year.</param>
        /// <returns>IEmployeePayrollDetailsEntitlementAccrual.</returns>
        public IEmployeePayrollDetailsEntitlementAccrual GetNewEntitlementAccrual(int entitlementPayrollCategoryId, int payrollYear)
        {
            return this.EmployeePayrollDetailsRepository.GetNewEntitlementAccrual(entitlementPayrollCategoryId, payrollYear);
        }

        /// <summary>
        /// Gets the calculated payroll history.
        /// </summary>
        /// <param name="employeeId">The employee.</param>
        /// <param name="yearOffset">The year offset from current start of financial year.</param>
        /// <returns>Collection of payroll year history through out the year.</returns>
        public IEnumerable<IEmployeePayrollCategoryRegisters> GetCalculatedPayHistory(int employeeId, int yearOffset)
        {
            // Only the current payroll year (0) or earlier years (negative offsets) are accepted.
            if (yearOffset > 0)
            {
                throw new ArgumentOutOfRangeException("yearOffset", "yearOffset must be 0 or a negative number.");
            }

            // Recalculate current year.
            int currentYear = this.GetPayrollSettings().CurrentYear + yearOffset;
            // Payroll years start on 1 July. With CurrentYear N and yearOffset -1, the history is
            // calculated for year N-1, starting 1 July of N-1.
            DateTime payrollYearStart = new DateTime(currentYear, 7, 1);
            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return this.EmployeePayrollDetailsRepository.CalculatePayHistory(ds, employeeId, currentYear, payrollYearStart);
            }
        }

        /// <summary>
        /// Gets the employees on hourly basis payroll.
        /// </summary>
        /// <returns>Collection of employee payroll details ids.</returns>
        public IEnumerable<int> GetEmployeesOnHourlyBasisPayroll()
        {
            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesOnHourlyBasisPayroll(ds);
            }
        }

        /// <summary>
        /// Gets the employees on salary basis payroll.
        /// </summary>
        /// <returns>Collection of employee payroll details ids.</returns>
        public IEnumerable<int> GetEmployeesOnSalaryBasisPayroll()
        {
            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetEmployeesOnSalaryBasisPayroll(ds);
            }
        }

        /// <summary>
        /// Gets a collection of employee payroll details with payroll details detail lines by ids.
        /// </summary>
        /// <returns>EmployeePayrollDetails collection.</returns>
        public IEnumerable<IEmployeePayrollDetails> GetItemsByIds(int[] ids)
        {
            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return EmployeePayrollDetailsRepository.GetItemsByIds(ds, ids);
            }
        }

        /// <summary>
        /// Gets the items by tax table.
        /// </summary>
        /// <param name="ds">The data session to use.</param>
        /// <param name="taxTableId">The tax table id.</param>
        /// <returns>EmployeePayrollDetails collection.</returns>
        public IEnumerable<IEmployeePayrollDetails> GetItemsByTaxTable(IDataSession ds, int taxTableId)
        {
            return EmployeePayrollDetailsRepository.GetItemsByTaxTable(ds, taxTableId);
        }

        #endregion
    }
}
