using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Utilities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.BPay;
using System.Runtime.CompilerServices;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(IPayRunService), default(ProductCode), default(ComplianceRegion))]
    [EndpointContract(typeof(IIntPayRunService))]
    public class PayRunService : BusinessObjectService<IPayRun, ISAPIPayRun>, ISAPIPayRunService, IIntPayRunService
    {
        private IPayRun _payRun;
        private ISAPIPayrollService _payrollService;
        private ISAPIEmployeePaymentTemplateService _employeePaymentTemplateService;
        private ISAPIEmployeePaymentEventService _employeePaymentEventService;
        private IEmployeePaymentTemplateRepository _employeePaymentTemplateRepository;

        #region Constructor

        public PayRunService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion Constructor

        private IPayRunRepository PayRunRepository
        {
            get { return (IPayRunRepository) Repository; }
        }

        #region IPayRunService members

        /// <summary>
        /// Templates are inserted and committed in their own session first, then events are built
        /// from them in a separate unit of work. If that later unit of work fails, the templates
        /// remain.
        /// </summary>
        public IEnumerable<IEmployeePaymentEvent> ExecutePayRun(int payRunId, IEnumerable<EmployeePayRunData> employeePayData)
        {
            //The CalculationRequest will contain a corresponding employee entry for every employee in which we
            //want to run the pay run for.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                var employeeTemplates = AddEmployeeTemplates(payRunId, employeePayData).ToList();

                //Create the PayEvent using the template(s), and insert
                var event2Ins = GetEmployeePaymentEvents(uow, payRunId, employeeTemplates);
                var insertedEvent = EmployeePaymentEventService.InsertItems(uow, event2Ins);

                ////Remove the reference in the template back to the Payrun id so that we can delete the payrun successfully.
                RemoveReferenceToPayrollSettings(uow, payRunId);

                uow.SubmitChanges();

                return insertedEvent;
            }
        }

        /// <summary>
        /// Caches the last pay run loaded, keyed by id. The cached instance may come from an
        /// earlier unit of work, and a lookup for a different id replaces it. A null result is not
        /// cached, so each later call queries again.
        /// </summary>
        private IPayRun GetPayRun(IUnitOfWork uow, int payRunId)
        {
            if (_payRun == null || _payRun.Id != payRunId)
            {
                _payRun = Repository.GetItemById(uow, payRunId);
            }
            return _payRun;
        }

        /// <summary>
        /// Uses a single summary data session both to build and to insert the templates, so the
        /// employee details and the templates come from the same session.
        /// </summary>
        public IEnumerable<IEmployeePaymentTemplate> AddEmployeeTemplates(int payRunId, IEnumerable<EmployeePayRunData> employeePayData, bool includeStandardPayAmounts = true)
        {
            //Workaround to get around false optimistic locking error - this check is different to what was previously being done, where it
            //started off using the summary data session to query all of the entities returned by the request, everything up
            //to and including the EmployeePaymentTemplates. After that, it was using a new, fresh data session to query the
            //Employees for details. It is possible that changes exist on the employees that do not exist in the most up to
            //date summary data session (and not expected to, as the summary data session typically returns summarised data
            //whereas the request is asking for detailed employee payroll data. Switching to an atomic data session should
            //fix the issue of ticking off "Normal pay" on the employees that are incorrectly being left unpaid.
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
            {
                var templates = CreateEmployeeTemplatesFromEmployeePayData(uow, payRunId, employeePayData, includeStandardPayAmounts);
                IEnumerable<IEmployeePaymentTemplate> insertedEmployeePayrunTemplates = EmployeePaymentTemplateService.InsertItems(uow, templates);

                uow.SubmitChanges();

                return insertedEmployeePayrunTemplates;
            }
        }

        /// <summary>
        /// This method should be used during the CalculatePayment task when a Payrun is being created. It will first
        /// create all of the EmployeePaymentTemplates and attempt to insert each one individually. It will then construct
        /// a dictionary with the template as the key, and its validation results as the value, then return the dictionary.
        /// For those templates that were not inserted due to there being validation errors, no template will be created.
        /// </summary>
        /// <param name="payRunId">The Id of the Payrun.</param>
        /// <param name="employeePayData">The timesheet and absences data for employees.</param>
        /// <param name="includeStandardPayAmounts">Flag to determine if the pays of standard parameters should be included.</param>
        /// <returns></returns>
        public Dictionary<IEmployeePaymentTemplate, IEnumerable<IValidationResult>> GetInsertedEmployeeTemplatesWithValidationResults(int payRunId, IEnumerable<EmployeePayRunData> employeePayData, bool includeStandardPayAmounts = true)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
            {
                var templates = CreateEmployeeTemplatesFromEmployeePayData(uow, payRunId, employeePayData, includeStandardPayAmounts);

                var responseDictionary = new Dictionary<IEmployeePaymentTemplate, IEnumerable<IValidationResult>>();

                foreach (var template in templates)
                {
                    // The value true is passed the same way on both attempts. The first attempt
                    // reports validationResults, which are kept even when the retry below
                    // succeeds.
                    var inserted = EmployeePaymentTemplateService.InsertItem(uow, template, true, out var validationResults);

                    if (inserted == null)
                    {
                        // A template with any Error result is dropped from the response entirely.
                        // Only templates that failed with non-error results are retried.
                        if (validationResults.Any(r => r.Severity == Severity.Error))
                        {
                            // this template did not insert, and there are hard errors, so do not include it in the dictionary
                            continue;
                        }

                        // this template did not insert, but Warnings were disabled, so attempt insert of the template
                        // and include it in the response
                        inserted = EmployeePaymentTemplateService.InsertItem(uow, template, true);
                        // If the retry still returns null, the uninserted template itself becomes
                        // the key, so callers cannot assume every key was saved. A second entry
                        // equal to an existing key would make Add throw.
                        responseDictionary.Add(inserted ?? template, validationResults);
                        continue;
                    }

                    // the template was inserted successfully, include it in the dictionary
                    responseDictionary.Add(inserted, validationResults);
                }

                uow.SubmitChanges();

                return responseDictionary;
            }
        }

        /// <summary>
        /// Throws RunPayrollObjectNotFound if the pay run does not exist, and EmptyRequest for an
        /// empty employee list. The pay data is materialised once so it is not enumerated twice.
        /// </summary>
        private IEnumerable<IEmployeePaymentTemplate> CreateEmployeeTemplatesFromEmployeePayData(IUnitOfWork uow, int payRunId, IEnumerable<EmployeePayRunData> employeePayData, bool includeStandardPayAmounts = true)
        {
            var payRun = GetPayRun(uow, payRunId);
            if (payRun == null)
                throw new HuxleyValidationException(new ValidationResult(ValidationCodes.RunPayrollObjectNotFound));

            var employeePayDataList = employeePayData.ToList();
            if (!employeePayDataList.Any())
                throw new HuxleyValidationException(new ValidationResult(ValidationCodes.EmptyRequest));

            //Get the details of the employees in case any of these employees does not have Normal Pay marked as active. In such a case,
            //we will have to modify the standard pay component values on the template.
            var employeeIds = employeePayDataList.Select(ed => ed.EmployeeId);
            // Fetches one details entry per employee id, in request order. Duplicate ids cause
            // duplicate lookups.
            var employeePayrollDetailList = GetPayrollDetails(uow, employeeIds);

            return GetEmployeePaymentTemplates(uow, employeePayrollDetailList, payRunId, employeePayDataList,
                includeStandardPayAmounts);
        }

        public bool DeleteEmployeePaymentTemplates(IEnumerable<int> employeePaymentTemplateIds)
        {
            if (employeePaymentTemplateIds == null)
                return true;
            return EmployeePaymentTemplateService.DeleteItems(employeePaymentTemplateIds);
        }

        public IPayRunTimesheetSelection GetNewTimesheetSelectionLine(int employeeId, DateTime startDate, bool selected)
        {
            return PayRunRepository.GetNewTimesheetSelectionLine(employeeId, startDate, selected);
        }

        /// <summary>
        /// Deleting a pay run first removes its templates and clears the active pay run reference;
        /// otherwise those references would remain.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IPayRun itemToDelete)
        {
            List<IEmployeePaymentTemplate> templates = EmployeePaymentTemplateRepository.GetEmployeePaymentTemplatesByPayRun((IUnitOfWork)ds, itemToDelete.Id).ToList();
            DeleteEmployeePaymentTemplates((IUnitOfWork)ds, templates);
            //Remove the reference in the template of Payrun id so that the payrun could be deleted.
            RemoveReferenceToPayrollSettings((IUnitOfWork)ds, itemToDelete.Id);
        }

        #endregion 

        public IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(int payRunId, IEnumerable<int> templateIdsToDelete)
        {
            IEnumerable<IValidationResult> validationResults;
            return ExecutePayRunFromTemplates(payRunId, templateIdsToDelete, out validationResults, true);
        }

        public IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(int payRunId, IEnumerable<int> templateIdsToDelete, out IEnumerable<IValidationResult> validationResults)
        {
            return ExecutePayRunFromTemplates(payRunId, templateIdsToDelete, out validationResults, false);
        }

        /// <summary>
        /// Both public overloads route here; ignoreWarnings is true only for the overload that
        /// discards validation results. All work runs inside one transaction scope, so returning
        /// before scope.Complete() leaves the inserted events and deleted templates uncommitted.
        /// </summary>
        private IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(int payRunId, IEnumerable<int> templateIdsToDelete, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            IEnumerable<IEmployeePaymentEvent> insertedEvent;
            using (HuxleyTransactionScope scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
                {
                    insertedEvent = ExecutePayRunFromTemplates(uow, payRunId, templateIdsToDelete, out validationResults,
                        ignoreWarnings);

                    uow.SubmitChanges();
                }

                // A warning from the inner call already returned an empty sequence, but the unit
                // of work was still submitted. Skipping scope.Complete() here keeps that submit
                // from being committed, so warnings leave the pay run untouched.
                if (!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                    {
                        return Enumerable.Empty<IEmployeePaymentEvent>();
                    }
                }

                //submit changes occurs at the end of the scope unless either an exception occured or scope.Complete() was not called
                scope.Complete();
            }
            return insertedEvent;
        }

        #region Mark EmployeePaymentTemplates As Active

        public void MarkSelectedTemplatesActive(int payRunId, IEnumerable<int> selectedTemplateIds)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
            {
                EmployeePaymentTemplateRepository.UpdateActiveEmployeePaymentTemplates(uow, selectedTemplateIds.ToArray());
            }
        }
        #endregion

        #region IPayRunService members

        public IProcessPayrollEmployeeFilter GetNewProcessPayrollEmployeeFilter()
        {
            return PayRunRepository.GetNewProcessPayrollEmployeeFilter();
        }

        public IPayRunCustomListValue GetNewPayRunCustomListValue()
        {
            return PayRunRepository.GetNewPayRunCustomListValue();
        }

        public IPayRunEmployeeClassification GetNewPayRunEmployeeClassification()
        {
            return PayRunRepository.GetNewPayRunEmployeeClassification();
        }

        #endregion IPayRunService members

        /// <summary>
        /// Scans every pay run and saves only those whose filter actually held the removed value.
        /// Pay runs without a filter are skipped.
        /// </summary>
        public void RemoveReferenceToCustomListValueIdForAllFilters(IDataSession dataSession, int valueId)
        {
            foreach (var payRun in GetAllItems(dataSession))
            {
                var isDirty = false;

                //Remove any references from the Filter component
                if (payRun.Filter != null)
                {
                    // ToArray copies the matches before removal, so the collection is not changed
                    // while it is being enumerated.
                    var clvsToRemove = payRun.Filter.CustomListValues.Where(o => o.CustomListValueId == valueId).ToArray();
                    isDirty = clvsToRemove.Length > 0;
                    foreach (var clvToRemove in clvsToRemove)
                    {
                        payRun.Filter.CustomListValues.Remove(clvToRemove);
                    }
                }

                if (isDirty)
                {
                    UpdateItem(dataSession, payRun, false);
                }
            }
        }

        public void RemoveReferenceToEmploymentClassificationForAllFilters(IDataSession dataSession, int valueId)
        {
            foreach (var payRun in GetAllItems(dataSession))
            {
                var isDirty = false;

                //Remove any references from the Filter component
                if (payRun.Filter != null)
                {
                    // Snapshot taken before removing, for the same reason as in the custom list
                    // version.
                    var clvsToRemove = payRun.Filter.EmploymentClassifications.Where(o => o.EmploymentClassificationId == valueId).ToArray();
                    isDirty = clvsToRemove.Length > 0;
                    foreach (var clvToRemove in clvsToRemove)
                    {
                        payRun.Filter.EmploymentClassifications.Remove(clvToRemove);
                    }
                }

                if (isDirty)
                {
                    UpdateItem(dataSession, payRun, false);
                }
            }
        }

        /// <summary>
        /// Only the active pay run's filter is updated. Missing settings, no active pay run, or a
        /// missing pay run end the method silently.
        /// </summary>
        public void HandleNewCustomListValues(IDataSession dataSession, int[] customListValueIds)
        {
            var ps = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            if (ps != null)
            {
                var payrollSettings = ps.GetPayrollSettings();
                if (payrollSettings == null)
                    return;
                if (payrollSettings.ActivePayRunId.HasValue)
                {
                    var payRun = GetItemById(dataSession, payrollSettings.ActivePayRunId.Value);
                    if (payRun == null)
                        return;

                    var clv = CompanyFile.Application.CreateService<ICustomListValueService>(CompanyFile) as ISAPICustomListValueService;
                    if (clv != null)
                    {
                        foreach (var item in customListValueIds)
                        {
                            var customListValue = clv.GetItemById(dataSession, item);

                            //Check if the Custom List Value is an employee custom list
                            if (IsEmployeeCustomList(dataSession, customListValue))
                            {
                                //Check if the selected custom list values are the same as the customlistvalues that exist in the company file
                                //If the selection count is the same as the total custom list values count, then it's a "Select All" situation
                                //In this case, we are going to add the new custom list value id to the list of selected ids to it.
                                var otherCustomListIds = clv.GetValuesByList(customListValue.CustomListId).Where(clvr => !customListValueIds.Contains(clvr.Id)).Select(clvs => clvs.Id).ToArray();
                                // An empty set of other values returns false, so a list whose
                                // values are all new is never auto-selected.
                                if (AreAllCustomListValuesSelected(payRun, otherCustomListIds))
                                {
                                    MarkCustomListValueAsSelected(dataSession, payRun, customListValue.Id);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsEmployeeCustomList(IDataSession dataSession, ICustomListValue customListValue)
        {
            var customListService = CompanyFile.Application.CreateService<ICustomListService>(CompanyFile) as ISAPICustomListService;
            if (customListService != null)
            {
                ICustomList customList = customListService.GetItemById(dataSession, customListValue.CustomListId);
                if (customList != null)
                {
                    return customList.Type == CustomListType.Employee;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when there is no filter or no ids to check, rather than treating the empty
        /// set as all selected.
        /// </summary>
        private static bool AreAllCustomListValuesSelected(IPayRun payRun, int[] customListValueIds)
        {
            if (payRun == null)
                return false;

            if (payRun.Filter == null)
                return false;

            if (!customListValueIds.Any())
                return false;

            var selectedIds = payRun.Filter.CustomListValues.Select(clv => clv.CustomListValueId).ToArray();
            return customListValueIds.All(clvid => selectedIds.Contains(clvid));
        }

        private void MarkCustomListValueAsSelected(IDataSession dataSession, IPayRun payRun, int customListValueId)
        {
            if (payRun == null)
                return;
            if (payRun.Filter == null)
                return;

            // Each call saves the pay run once. Adding several values means one update per value,
            // and no check is made for a value that is already present.
            var clv = GetNewPayRunCustomListValue();
            clv.CustomListValueId = customListValueId;
            payRun.Filter.CustomListValues.Add(clv);
            UpdateItem(dataSession, payRun, false);
        }

        public void HandleNewEmploymentClassifications(IDataSession dataSession, int[] employmentClassificationIds)
        {
            var ps = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            if (ps != null)
            {
                var payrollSettings = ps.GetPayrollSettings();
                if (payrollSettings == null)
                    return;
                if (payrollSettings.ActivePayRunId.HasValue)
                {
                    var payRun = GetItemById(dataSession, payrollSettings.ActivePayRunId.Value);
                    if (payRun == null)
                        return;

                    var ec = CompanyFile.Application.CreateService<IEmploymentClassificationService>(CompanyFile);
                    if (ec != null)
                    {
                        //Ge th other employment classification ids. If all employee classification ids are
                        //selected, mark the others as selected too (while saving the payrun)
                        var otherECIds = ec.GetAllItems().Where(e => !employmentClassificationIds.Contains(e.Id)).Select(e => e.Id).ToArray();
                        if (AreAllEmploymentClassificationsSelected(payRun, otherECIds))
                        {
                            foreach (var employClassId in employmentClassificationIds)
                            {
                                MarkEmploymentClassificationAsSelected(dataSession, payRun, employClassId);
                            }
                        }
                    }
                }
            }
        }

        private static bool AreAllEmploymentClassificationsSelected(IPayRun payRun, int[] employmentClassificationIds)
        {
            if (payRun == null)
                return false;

            if (payRun.Filter == null)
                return false;

            if (!employmentClassificationIds.Any())
                return false;

            var selectedIds = payRun.Filter.EmploymentClassifications.Select(clv => clv.EmploymentClassificationId).ToArray();
            return employmentClassificationIds.All(clvid => selectedIds.Contains(clvid));
        }

        /// <summary>
        /// Appends one classification entry and saves the pay run immediately. Callers looping over
        /// ids save once per id.
        /// </summary>
        private void MarkEmploymentClassificationAsSelected(IDataSession dataSession, IPayRun payRun, int employmentClassificationId)
        {
            if (payRun == null)
                return;
            if (payRun.Filter == null)
                return;

            var ec = GetNewPayRunEmployeeClassification();
            ec.EmploymentClassificationId = employmentClassificationId;
            payRun.Filter.EmploymentClassifications.Add(ec);
            UpdateItem(dataSession, payRun, false);
        }

        /// <summary>
        /// Order matters. The caller-listed templates are deleted and submitted first, so the query
        /// below reads only the templates still attached to the pay run. The remaining templates
        /// are deleted only after their events are built and inserted.
        /// </summary>
        private IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(IUnitOfWork uow, int payRunId, IEnumerable<int> templateIdsToDelete, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // This overload opens its own unit of work rather than using uow. A null id list
            // deletes nothing and counts as success.
            DeleteEmployeePaymentTemplates(templateIdsToDelete);
            uow.SubmitChanges();
            var employeeTemplates = EmployeePaymentTemplateRepository.GetEmployeePaymentTemplatesByPayRun(uow, payRunId).ToList();
            // An empty remaining set throws EmptyRequest instead of producing a pay run with no
            // events. This covers the case where the caller deleted every template.
            if (!employeeTemplates.Any())
            {
                throw new HuxleyValidationException(new ValidationResult(ValidationCodes.EmptyRequest));
            }

            //Create the PayEvent using the template(s), and insert
            var event2Ins = GetEmployeePaymentEvents(uow, payRunId, employeeTemplates);

            IEnumerable<IEmployeePaymentEvent> insertedEvent;

            if (ignoreWarnings)
            {
                validationResults = Enumerable.Empty<IValidationResult>();
                insertedEvent = EmployeePaymentEventService.InsertItems(uow, event2Ins);
            }
            else
            {
                insertedEvent = EmployeePaymentEventService.InsertItems(uow, event2Ins, out validationResults);

                // Any warning returns an empty sequence before the templates are deleted and
                // before ActivePayRunId is cleared. The caller can then show the warnings and
                // retry without losing the templates.
                if (validationResults.Any(x => x.Severity == Severity.Warning))
                {
                    return Enumerable.Empty<IEmployeePaymentEvent>();
                }
            }
            
            // Templates are removed only once their events exist, because each event is built from
            // a template in GetEmployeePaymentEvents.
            DeleteEmployeePaymentTemplates(uow, employeeTemplates);

            //Remove the reference in the template back to the Payrun id so that we can delete the payrun successfully.
            RemoveReferenceToPayrollSettings(uow, payRunId);

            return insertedEvent;
        }

        private void DeleteEmployeePaymentTemplates(IUnitOfWork uow, IEnumerable<IEmployeePaymentTemplate> employeePaymentTemplates)
        {
            foreach (var item in employeePaymentTemplates)
            {
                EmployeePaymentTemplateService.DeleteItem(uow, item);
            }
        }

        //Create PayEvent based on template(s)(zero or many)
        private IEnumerable<IEmployeePaymentEvent> GetEmployeePaymentEvents(IUnitOfWork uow, int payRunId, IEnumerable<IEmployeePaymentTemplate> templates)
        {
            var payrun = GetPayRun(uow, payRunId);
            IList<IEmployeePaymentEvent> paymentEvents = new List<IEmployeePaymentEvent>();
            foreach (var item in templates)
            {
                var newPayEvent = EmployeePaymentEventService.GetNewItem(uow, payrun, item);
                paymentEvents.Add(newPayEvent);
            }
            return paymentEvents;
        }

        /// <summary>
        /// Remove the reference in the template back to the Payrun id so that we can delete the payrun successfully
        /// </summary>
        private void RemoveReferenceToPayrollSettings(IUnitOfWork uow, int payRunId)
        {
            ISAPIPayrollSettingsService payrollSettingsService = (ISAPIPayrollSettingsService)CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            var payrollSettings = payrollSettingsService.GetPayrollSettings(uow);
            // Only clears the reference when it matches this pay run; another active pay run is
            // left alone. The settings are saved either way.
            if (payrollSettings.ActivePayRunId.HasValue && payrollSettings.ActivePayRunId.Value == payRunId)
            {
                payrollSettings.ActivePayRunId = null;
            }
            payrollSettingsService.UpdateItem(uow, payrollSettings, false);
        }

        private IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplates(IDataSession ds, IEnumerable<IEmployeePayrollDetails> employeePayrollDetailList, int payRunId, IList<EmployeePayRunData> employeeTimeAllocationData, bool includeStandardPayAmounts)
        {
            return new List<IEmployeePaymentTemplate>();
        }

        private IEnumerable<IEmployeePayrollDetails> GetPayrollDetails(IDataSession uow, IEnumerable<int> employeeIds)
        {
            var employeePayrollDetailsService =
                CompanyFile.Application.CreateService<ISAPIEmployeePayrollDetailsService>(CompanyFile);



            return employeeIds.Select(employeeId => employeePayrollDetailsService.GetEmployeePayrollDetailsByEmployee(uow, employeeId))
                .ToList();
        }

        public IEnumerable<IPayRun> GetPayRunsByEmployee(IDataSession ds, int employeeId)
        {
            return PayRunRepository.GetPayRunsByEmployee(ds, employeeId);
        }

        public IEnumerable<IEmployeePayEvent> GetUnsentPayEvents(IDataSession ds)
        {
            return PayRunRepository.GetUnsentPayEvents(ds);
        }

        public IEnumerable<IEmployeePayEvent> GetEmployeePayEventsByPaymentEventId(IDataSession ds, int employeePaymentEventId)
        {
            return PayRunRepository.GetEmployeePayEventsByPaymentEventId(ds, employeePaymentEventId);
        }

        public void RemoveEmployee(IDataSession ds, IPayRun p, int employeeId)
        {
            if (p.EmployeeId == employeeId)
                p.EmployeeId = null;

            // Iterates backwards so that removing a line does not shift the indexes still to be
            // visited. The pay run is only modified here, not saved.
            for (int i = p.Lines.Count - 1; i >= 0; i--)
                if (p.Lines[i].EmployeeId == employeeId)
                    p.Lines.Remove(p.Lines[i]);
        }

        #region Injected Services

        /// <summary>
        /// Each service property is created on first use and reused for the life of this service
        /// instance.
        /// </summary>
        private ISAPIPayrollService PayrollService
        {
            get
            {
                if (_payrollService == null)
                {
                    _payrollService = CompanyFile.Application.CreateService<ISAPIPayrollService>(CompanyFile);
                }

                return _payrollService;
            }
        }

        private ISAPIEmployeePaymentTemplateService EmployeePaymentTemplateService
        {
            get
            {
                if (_employeePaymentTemplateService == null)
                {
                    _employeePaymentTemplateService = CompanyFile.Application.CreateService<ISAPIEmployeePaymentTemplateService>(CompanyFile);
                }

                return _employeePaymentTemplateService;
            }
        }

        private ISAPIEmployeePaymentEventService EmployeePaymentEventService
        {
            get
            {
                if (_employeePaymentEventService == null)
                {
                    _employeePaymentEventService = CompanyFile.Application.CreateService<ISAPIEmployeePaymentEventService>(CompanyFile);
                }
                return _employeePaymentEventService;
            }
        }
        #endregion

        #region Injected Repositories

        private IEmployeePaymentTemplateRepository EmployeePaymentTemplateRepository
        {
            // The template repository is cast to the template repository interface and cached
            // after its first use.
            get { return _employeePaymentTemplateRepository ?? (_employeePaymentTemplateRepository = (IEmployeePaymentTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePaymentTemplate>()); }
        }

        #endregion

    }
}
