/*
 * Serves activity slips for a company file: lookups, reference checks, cost-per-hour, event-id
 * numbering, delete checks and job unlinking. Most lookups come in pairs: the overload without a
 * session calls Authorize, opens its own unit of work and forwards to the overload that takes an
 * IDataSession, which casts that session to IUnitOfWork and calls the activity-slip repository.
 * The base class's insert and update hooks fill a missing EventId from the identifier sequence
 * before validation runs. Deletes are blocked for slips already paid through payroll or used by a
 * slip transaction, and bulk deletes gather every issue into one exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Attributes;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.TMB;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security;
using VALNEVIK.Huxley.BusinessLayer.TaskManagement;
using VALNEVIK.Huxley.BusinessLayer.TaskManagement.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Infrastructure;
using VALNEVIK.Huxley.Services.API.Repositories;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.SQLServer.DataAccess;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.ServiceModel;
using VALNEVIK.Huxley.VersionIndependent.Utilities.ServiceModel.Mapping;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories.SpecificationQueries.TimeBilling;
using VALNEVIK.Huxley.Services.API.Attributes;

namespace VALNEVIK.Huxley.Services.TimeBilling
{
    /// <summary>
    /// Registers this class as the IActivitySlipService implementation for the ATO product code and
    /// APAC region, and binds it to the IIntActivitySlipService endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof(IActivitySlipService), ProductCode.ATO, ComplianceRegion.APAC)]
    [EndpointContract(typeof(IIntActivitySlipService))]
    public class ActivitySlipService : BusinessObjectService<IActivitySlip, ISAPIActivitySlip>, ISAPIActivitySlipService
    {
        /// <summary>
        /// The company file goes to the base class, and this class reads it back through
        /// CompanyFile to open units of work and create the card, sequence, transaction and
        /// validation services.
        /// </summary>
        public ActivitySlipService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Returns all slips inside given employee where date between from and to
        /// </summary>
        /// <param name="session">Unit of work</param>
        /// <param name="employeeId">Employee Id</param>
        /// <param name="from">From Date</param>
        /// <param name="to">To Date</param>
        /// <returns>Activity Slip Enumerable</returns>
        public IEnumerable<IActivitySlip> GetItemsByDateRange(IDataSession session, int employeeId, DateTime from, DateTime to)
        {
            // Does no Authorize check and uses the caller's session. The cast throws
            // InvalidCastException if that session is not an IUnitOfWork.
            return ActivitySlipRepository.GetItemsByDateRange((IUnitOfWork)session, employeeId, from, to);
        }


        /// <summary>
        /// Method to retrieve the activity slip by Card Id.
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public IEnumerable<IActivitySlip> GetActivitySlipByCardId(int cardid)
        {
            Authorize();
            // ToList copies the results into a list before the using block disposes the unit of
            // work, so callers never enumerate against a disposed session. Cast throws if an
            // element is not an IActivitySlip.
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
                return GetActivitySlipByCardId(uow, cardid).Cast<IActivitySlip>().ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByCardId(IDataSession ds, int cardid)
        {
            // Session overload without its own Authorize call. The wrapper above does the check.
            return ActivitySlipRepository.GetActivitySlipByCardId((IUnitOfWork)ds, cardid);
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByCustomerId(IDataSession ds, int cardid)
        {
            // The value named cardid is passed to the repository's by-customer query.
            return ActivitySlipRepository.GetActivitySlipByCustomerId((IUnitOfWork)ds, cardid);
        }

        /// <summary>
        /// Method to retrieve the activity slip using the Identifier
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public IActivitySlip GetActivitySlipByIdentifier(IDataSession ds, string identifier)
        {
            // This session-taking lookup calls Authorize itself, unlike its siblings. The
            // string-only overload below therefore runs the check twice.
            Authorize();
            return ActivitySlipRepository.GetActivitySlipByIdentifier((IUnitOfWork)ds, identifier);
        }

        /// <summary>
        /// Method to retrieve all the Activity Slip by Activity Id.
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public IEnumerable<IActivitySlip> GetActivitySlipsByActivityId(int activityId)
        {
            Authorize();
            // Same pattern as the card lookup: authorize, open a unit of work, then copy the
            // results into a list before it is disposed.
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
                return GetActivitySlipsByActivityId(uow, activityId).Cast<IActivitySlip>().ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipsByActivityId(IDataSession ds, int activityId)
        {
            return ActivitySlipRepository.GetActivitySlipsByActivityId((IUnitOfWork)ds, activityId);
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipsBySlipIds(IDataSession ds, IEnumerable<int> slipIds)
        {
            // The slip ids go to the repository unchanged. Duplicate or empty input is handled
            // there.
            return ActivitySlipRepository.GetActivitySlipsBySlipIds((IUnitOfWork)ds, slipIds);
        }

        private IActivitySlipRepository ActivitySlipRepository
        {
            // Every repository call goes through this cast of the base class's Repository, so that
            // repository must implement IActivitySlipRepository.
            get { return (IActivitySlipRepository)Repository; }
        }

        public bool HasReferenceToEmployee(IDataSession session, int cardId)
        {
            // Passes the session straight through without the IUnitOfWork cast used elsewhere.
            return ActivitySlipRepository.HasReferenceToEmployee(session, cardId);
        }

        public bool HasReferenceToJob(IDataSession ds, int jobId)
        {
            // Also passes the session uncast.
            return ActivitySlipRepository.HasReferenceToJob(ds, jobId);
        }

        public bool HasReferenceToPayrollCategoryForEmployee(IDataSession ds, int cardId, int hourlyWagesPayrollCategoryId)
        {
            return ActivitySlipRepository.HasReferenceToPayrollCategoryForEmployee((IUnitOfWork)ds, cardId,
                                                                                   hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToPayrollCategoryForEmployee(int cardId, int hourlyWagesPayrollCategoryId)
        {
            // Opens its own unit of work but, unlike the other session-less wrappers, never calls
            // Authorize.
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
                return ActivitySlipRepository.HasReferenceToPayrollCategoryForEmployee(uow, cardId,
                                                                                       hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId)
        {
            // Casts the session and forwards the hourly-wages payroll category id as given.
            return ActivitySlipRepository.HasReferenceToHourlyWagesPayrollCategory((IUnitOfWork)ds, hourlyWagesPayrollCategoryId);
        }

        /// <summary>
        /// Method to retrieve the activity slip based on the filter params.
        /// </summary>
        /// <param name="cardid"></param>
        /// <returns></returns>
        public IEnumerable<IActivitySlip> GetActivitySlipByFilterParam(int customerid, int cardid, int jobid, bool workindollar)
        {
            Authorize();
            // Authorizes, then forwards all four filter values unchanged and copies the results
            // into a list inside the unit of work.
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
                return GetActivitySlipByFilterParam(uow, customerid, cardid, jobid, workindollar).Cast<IActivitySlip>().ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByFilterParam(IDataSession ds, int customerid, int cardid, int jobid, bool workindollar)
        {
            return ActivitySlipRepository.GetActivitySlipByFilterParam((IUnitOfWork)ds, customerid, cardid, jobid, workindollar);
        }

        /// <summary>
        /// Method to retrive the ActivitySlip by Identifier code.
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public IActivitySlip GetActivitySlipByIdentifier(string identifier)
        {
            Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // The unit of work stays open until the single slip returns. The inner call
                // repeats Authorize.
                return (GetActivitySlipByIdentifier(uow, identifier));
            }
        }

        /// <summary>
        /// Method to retrieve the cost per hour by card id.
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
		public decimal GetCostPerHourByCardId(int cardId)
		{
			// Starts at zero, and zero is returned for any card type other than Employee or
			// Supplier, or when the matching detail list is null or empty.
			decimal costPerHour = 0;
			using (var uow = CompanyFile.GetNewUnitOfWork(true))
			{
				// Loads the card through the card service inside a fresh unit of work. The result
				// is cast to the concrete Card type to reach its detail lists, and the cast throws
				// if the service returns another implementation.
				var card = (Card)((ISAPICardService)CompanyFile.Application.CreateService<ICardService>(CompanyFile)).GetItemById(uow, cardId);
				switch (card.Type)
				{
					case CardType.Employee:
						if (card.EmployeePayrollDetails != null && card.EmployeePayrollDetails.Count > 0)
						{
							// Only the first payroll detail is used. For example, an employee
							// whose first detail has CostPerHour 45.50 yields 45.50, whatever
							// later entries hold.
							costPerHour = card.EmployeePayrollDetails.First().CostPerHour;
						}
						break;
					case CardType.Supplier:
						if (card.SupplierBuyingDetails != null && card.SupplierBuyingDetails.Count > 0)
						{
							// Likewise, only the first supplier buying detail supplies the rate.
							costPerHour = card.SupplierBuyingDetails.First().CostPerHour;
						}
						break;
				}
			}

			return costPerHour;
        }

        #region Sequence Number

        /// <summary>
        /// Method to retrieve the next Event Id from the sequence.
        /// </summary>
        /// <returns></returns>
        public string GetNextEventId()
        {
            // Reads the formatted value through GetNextFormattedValue in its own unit of work, not
            // the IncrementAndReturnFormattedValue call used when saving a slip.
            return GetSequenceNumber(IdentifierSequenceEventType.TMBActivitySlip);
        }

        /// <summary>
        /// Method to assign the next event id when the item has none.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="item"></param>
        private void GetNextEventId(IDataSession ds, IActivitySlip item)
        {
            // SAPIIdentifierSequenceService used to auto populate Identifier with initialized Sequence Number
            var identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            
            // Only a null or empty EventId is replaced, so a slip that already carries one keeps
            // it on both insert and update. The increment runs in the caller's session, alongside
            // the save.
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.TMBActivitySlip);
        }


        /// <summary>
        /// Uses the same TMBActivitySlip sequence as GetNextEventId, so both methods return a value
        /// from the same sequence.
        /// </summary>
        public string GetNextMiscEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.TMBActivitySlip);
        }

        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // SAPIIdentifierSequenceService used to auto populate Identifier with initialized Sequence Number
                var identifierSequenceService =
                    CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

                // The returned string is fully built before the unit of work is disposed.
                return identifierSequenceService.GetNextFormattedValue(uow, eventType);
            }

        }
        #endregion

        /// <summary>
        /// Assign the next event id before update validation
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="item"></param>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IActivitySlip item)
        {
            // Runs before update validation so that any check on EventId sees the assigned value.
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Assign the next event id before insert validation
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="item"></param>
        protected override void OnBeforeInsertValidation(IDataSession ds, IActivitySlip item)
        {
            // Same assignment before insert validation, so a new slip without an EventId gets one
            // from the sequence.
            GetNextEventId(ds, item);

        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds,
                                                                                  IActivitySlip itemToDelete)
        {
            // The payroll check runs first, and the else-if skips the transaction lookup once it
            // fails. A slip with PaidToEmployeeAmount 10 that is also used by a transaction line
            // reports only the payroll code. At most one issue is returned per slip.
            var issues = new List<IValidationResult>();
            if (IsActivitySlipUsedInPayroll(itemToDelete))
                issues.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.ActivitySlipUsedInPayrollCannotDelete });
            else if (IsActivitySlipReferencedByTransaction(ds, itemToDelete))
                issues.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.ActivitySlipReferencedByItemCannotDelete });
            return issues;
        }

        private bool IsActivitySlipReferencedByTransaction(IDataSession ds, IActivitySlip itemToDelete)
        {
            // Creates the service through its public interface and casts it to the ISAPI interface
            // to reach the session-taking lookup. Any transaction line for the slip id blocks
            // deletion.
            return ((ISAPIActivitySlipTransactionService)CompanyFile.Application
                .CreateService<IActivitySlipTransactionService>(CompanyFile))
                .GetSlipTransactionLinesByActivitySlipId(ds, itemToDelete.Id).Any();
        }

        private static bool IsActivitySlipUsedInPayroll(IActivitySlip itemToDelete)
        {
            // Only a strictly positive amount counts as paid, so zero or negative amounts allow
            // deletion.
            return itemToDelete.PaidToEmployeeAmount > 0;
        }


        /// <summary>
        /// Each id is deleted on its own. Issues returned through the out parameter and those
        /// carried by a thrown HuxleyValidationException are both collected, and the loop goes on
        /// to the remaining ids. If any issue was gathered, one exception carrying all of them is
        /// thrown at the end. Otherwise the method returns true, including for an empty list.
        /// </summary>
        public override bool DeleteItems(IEnumerable<int> items)
        {
            var validationResults = new List<IValidationResult>();
            foreach (var id in items)
            {
                try
                {
                    IEnumerable<IValidationResult> issues;
                    DeleteItem(id, out issues);
                    if (issues.Any())
                        validationResults.AddRange(issues);
                }
                catch (HuxleyValidationException hvex)
                {
                    validationResults.AddRange(hvex.ValidationResults);
                }
            }
            if (validationResults.Any())
            {
                throw new HuxleyValidationException(validationResults);
            }
            return true;
        }

        public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return ActivitySlipRepository.HasEventsReferenceJobId(ds, jobId);
        }

        /// <summary>
        /// Remove the job reference from the activity slips of the job.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="jobId"></param>
        public void RemoveJobReferences(IDataSession ds, int jobId)
        {
            // Loads every slip linked to the job in the caller's session.
            var ActivitySlips = ActivitySlipRepository.GetActivitySlipsByJobId((IUnitOfWork)ds, jobId);
            foreach (var ActivitySlip in ActivitySlips)
            {
                // Clears the job link, then saves each slip through UpdateItemWithNoValidation in
                // the same session.
                ActivitySlip.JobId = null;
                UpdateItemWithNoValidation(ds, ActivitySlip);
            }
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            // Validation rules for the requested type come from the validation service's interface
            // rules, not from this service's repository.
            return CompanyFile.Application.CreateService<IValidationService>(CompanyFile).GetInterfaceValidationRules(t);
        }

        public IEnumerable<ISaleEventSlipTransactionLineProjection> GetSaleEventSlipTransactionLineProjection(
            IDataSession session, IEnumerable<int> slipIds)
        {
            // Casts the session and hands the slip ids to the repository's sale-event projection
            // query.
            return ActivitySlipRepository.GetSaleEventSlipTransactionLineProjection((IUnitOfWork)session, slipIds);
        }
    }
}
