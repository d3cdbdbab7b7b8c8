/*
 * Records payments to employees as accounting events and keeps payroll side data in step with
 * them. New events are built from a pay-run template, with net pay split over bank allocations.
 * InsertItems drops empty lines, posts timesheet and activity slip transactions, assigns an event
 * id from a sequence and inserts each event. The insert, update and delete hooks maintain card
 * names, contact logs, per-period category registers and entitlement carry-overs, and apply
 * register and carry-over amounts with opposite sign on delete. CreateJournalTransaction posts the
 * event amount to its payment account and splits each line by job allocation, signed by line type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using VALNEVIK.ARLive.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.EventManagement;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Extensions;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.TransferEvent;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using ExtensionMethods = VALNEVIK.Huxley.API.Extensions.ExtensionMethods;

namespace Huxley.Services.PayrollAU.EventManagement
{
   /// <summary>
   /// Registered as the payroll IEmployeePaymentEventService for the AU compliance region and
   /// exposed through the endpoint contract named below. The generic arguments tie the base
   /// transfer-event service to this event type, so the hooks overridden here receive
   /// IEmployeePaymentEvent items.
   /// </summary>
   [RegisterProfiledType(
       typeof(IEmployeePaymentEventService),
       ProductCode.Payroll,
       ComplianceRegion.AU)]
   [EndpointContract(typeof(VALNEVIK.Huxley.API.Services.PayrollAU.IIntEmployeePaymentEventService))]
   public class EmployeePaymentEventService : 
       BaseTransferEventManagementService<IEmployeePaymentEvent, ISAPIEmployeePaymentEvent>,
       ISAPIEmployeePaymentEventService, IEmployeePaymentEventService
   {
       /// <summary>
       /// Starts null and is filled on first read of the EmployeePayrollDetailsRepository property.
       /// After that the same repository object is reused for the life of this service instance.
       /// </summary>
       private IEmployeePayrollDetailsRepository _employeePayrollDetailsRepository;

       /// <summary>
       /// Maps a payment method to its default account id. GetDefaultAccountSetting builds it once,
       /// on first use, from three default account settings. Later calls on the same instance reuse
       /// those values and do not read the settings again.
       /// </summary>
       private IDictionary<PaymentMethodEmployee, int?> _defaultAccountSettings;

       #region Constructors

       /// <summary>
       /// Constructor for <see cref="EmployeePaymentEventService"/>
       /// </summary>
       /// <param name="cf"> The company file. </param>
       public EmployeePaymentEventService(ICompanyFile cf)
           : base(cf)
       { }

       #endregion Constructors

       #region Properties

       /// <summary>
       /// Asks the repository factory for a new repository on every read and casts it to
       /// ICardRepository. If the factory returns another type, the cast throws
       /// InvalidCastException.
       /// </summary>
       private ICardRepository CardRepository
       {
           get
           {
               return
                   (ICardRepository)
                   CompanyFile.RepositoryFactory
                              .GetRepository<ISAPICard>();
           }
       }

       /// <summary>
       /// Fetched and cast on every read, like CardRepository. PerformInsertValidation uses it to
       /// list the old lump sum E wage categories.
       /// </summary>
       private IWagesPayrollCategoryRepository
           WagesPayrollCategoryRepository
       {
           get
           {
               return
                   (IWagesPayrollCategoryRepository)
                   CompanyFile.RepositoryFactory
                              .GetRepository<
                                  ISAPIWagesPayrollCategory>();
           }
       }

       /// <summary>
       /// Uncast repository for entitlement categories. It is read only when carry-overs are
       /// adjusted for an event dated in an earlier payroll year.
       /// </summary>
       private IRepository<ISAPIEntitlementPayrollCategory>
           EntitlementPayrollCategoryRepository
       {
           get
           {
               return CompanyFile.RepositoryFactory.
                   GetRepository<ISAPIEntitlementPayrollCategory>();
           }
       }

       #endregion Properties


       /// <summary>
       /// Runs after the base insert work, with these steps in order: copy the card name, log the
       /// cheque, add register activity, adjust entitlement accruals, then fill statement text.
       /// UpdateEmployeePayrollCategoryHistory adds temporary entitlement lines and removes them
       /// again before the accrual step reads the lines. ds must also be an IUnitOfWork, or the
       /// casts throw.
       /// </summary>
       protected override void OnInsertEvent(IDataSession ds, IEmployeePaymentEvent eventToInsert)
       {
           base.OnInsertEvent(ds, eventToInsert);

           AddName((IUnitOfWork)ds, eventToInsert);
           AddContactLogForEveryCheque(ds, eventToInsert);
           UpdateEmployeePayrollCategoryHistory(ds, eventToInsert, false);
           UpdateEmployeePayrollDetailsEntitlementAccruals((IUnitOfWork)ds, eventToInsert);
           UpdateStatementText((IUnitOfWork)ds, eventToInsert);
            
       }

       /// <summary>
       /// Gives every bank allocation a statement detail. Allocations are ordered by key, and the
       /// first allocation's Detail1 becomes the default; when that is empty, a localised text with
       /// the short payment date is used. Example: key 1 has no Detail1 and key 2 has "RENT", so
       /// key 1 gets the date text and key 2 keeps "RENT". With no allocations, nothing changes.
       /// </summary>
       private static void UpdateStatementText(IUnitOfWork ds, IEmployeePaymentEvent eventToInsert)
       {
           // The query is deferred, so it runs again in the foreach below. Both passes sort by
           // key, so the first allocation found here is the one whose detail becomes the default.
           IEnumerable<IEmployeePaymentEventAllocation> allocations = eventToInsert.EmployeePaymentEventAllocations.OrderBy(key => key.Key).Select(t => t.Value);

           IEmployeePaymentEventAllocation allocation = allocations.FirstOrDefault();

           if (allocation != null)
           {
               var detail =  (string.IsNullOrEmpty(allocation.BankingDetails.Detail1))
                                ? string.Format(VALNEVIK.Huxley.Core.Languages.EmployeePaymentEventService_StatementDateText,
                                eventToInsert.DateOccurred.ToShortDateString())
                                : allocation.BankingDetails.Detail1;

               // Only an empty Detail1 is replaced; details that are already filled are kept as
               // they are.
               foreach (var  item in allocations.Select(t => t.BankingDetails))
               {
                   item.Detail1 = (string.IsNullOrEmpty(item.Detail1)) ? detail : item.Detail1;
               }
           }
       }

       /// <summary>
       /// Add name on <see cref="IEmployeePaymentEvent"/>'s customer card in case that
       /// card deleted.
       /// </summary>
       /// <param name="ds">Unit of work.</param>
       /// <param name="eventToInsert">Event to be inserted</param>
       private void AddName(IUnitOfWork ds, IEmployeePaymentEvent eventToInsert)
       {
           // add name on
           if (eventToInsert.CardId != null)
           {
               // The card is read in the same unit of work as the event, so card changes that are
               // not yet submitted in that session are visible here.
               ISAPICard card = CardRepository.GetItemById(ds, eventToInsert.CardId.Value);
                   
               // For individuals, Name goes to the last name and Name2 to the first name; for
               // other cards only the company name is copied. Name fields that do not apply are
               // left with their current values.
               if (card.IsIndividual)
               {
                   // store individual name
                   eventToInsert.CardLastName = card.Name;
                   eventToInsert.CardFirstName = card.Name2;
               }
               else
               {
                   eventToInsert.CardCompanyName = card.CompanyName;
               }
           }
       }

       /// <summary>
       /// Worked out through StpPhaseHelper on each read; the result is not cached.
       /// </summary>
       private bool _isStpPhase2
       {
           get { return StpPhaseHelper.IsStpPhase2(CompanyFile); }
       }

       /// <summary>
       /// Gate used by InsertReversalEmployeePayEvent; it currently just returns the phase-2 check.
       /// </summary>
       private bool _isAllowedToDeclareStp
       {
           get { return _isStpPhase2; }
       }

       /// <summary>
       /// Queues a "Created" EmployeePayEvent that links a reversal to its pay run, but does not
       /// submit it. When the company is STP registered and STP declaring is allowed, the original
       /// event's STP status decides ProcessDate. ReportedAsFiled or IgnoreStp sets it to now.
       /// Unknown or Pending throws. Any other status leaves ProcessDate unset. An empty pay run id
       /// also throws. Otherwise ProcessDate is always set to now.
       /// </summary>
       protected void InsertReversalEmployeePayEvent(IUnitOfWork uow, IEmployeePaymentEvent eventToInsert)
       {
           DateTime now = DateUtility.NowForServices();

           EmployeePayEvent employeePayEvent = ARLiveDynamicType<EmployeePayEvent>.NewInstance();
           employeePayEvent.CreationDate = now;
           employeePayEvent.EventType = "Created";
           employeePayEvent.PayrunId = eventToInsert.PayRunId;
           employeePayEvent.EmployeePaymentEventId = eventToInsert.Id;
           employeePayEvent.IsAdjustment = false;

           // Reads the first row of company preferences from the same unit of work. Only its
           // IsStpRegistered flag is used.
           CompanyPreferences companyPreference = uow.GetTable<CompanyPreferences>().FirstOrDefault();

           if (companyPreference.IsStpRegistered && this._isAllowedToDeclareStp)
           {
               // ProcessDate NULL when the original status has not been determined
               if (eventToInsert.OriginalEventStpPayRunStatus.In(StpPayRunStatus.ReportedAsFiled,
                   StpPayRunStatus.IgnoreStp))
               {
                   employeePayEvent.ProcessDate = now;
               }
               else if (eventToInsert.OriginalEventStpPayRunStatus.In(
                   StpPayRunStatus.Unknown,
                   StpPayRunStatus.Pending))
               {
                   // Thrown before InsertOnSubmit, so no pay event record is queued for this
                   // reversal.
                   throw new ArgumentException("Could not create pay event with reversal when status is Unknown or Pending");
               }

               // Checked after the status test, so an event with status ReportedAsFiled and an
               // empty pay run id still throws here, after ProcessDate has been set on the object
               // that is then dropped.
               if (eventToInsert.PayRunId == Guid.Empty)
               {
                   throw new ArgumentException("Could not create pay event with reversal using default payrun id");
               }
           }
           else
           {
               employeePayEvent.ProcessDate = now;
           }

           uow.GetTable<EmployeePayEvent>().InsertOnSubmit(employeePayEvent);
       }

		/// <summary>
		/// Undoes what OnInsertEvent added. It removes the linked pay event and any reversal's
		/// reference to this event, then subtracts register activity (itemDeleted true) and
		/// carry-over hours (isDeletion true). The accrual step still creates missing accrual rows
		/// for the event's year, because InitializeEntitlements ignores the deletion flag.
		/// </summary>
		protected override void OnDeleteEvent(IDataSession ds, IEmployeePaymentEvent eventToDelete)
		{
			base.OnDeleteEvent(ds, eventToDelete);

			RemoveAssociatedPayEvent(ds, eventToDelete);
			RemoveReversalReferenceToEvent(ds, eventToDelete);
			UpdateEmployeePayrollCategoryHistory(ds, eventToDelete, true);
			UpdateEmployeePayrollDetailsEntitlementAccruals((IUnitOfWork)ds, eventToDelete, true);
		}

		/// <summary>
		/// Submits the delete before the base hook runs and before the time transactions are
		/// deleted, so those later deletes run after the event row change has been written. The
		/// item is cast with as, and the result goes to DeleteTimesheetAndActivitySlipTransactions.
		/// </summary>
		protected override void OnAfterItemDelete(IDataSession ds, IEmployeePaymentEvent itemThatWasDeleted)
		{
			((IUnitOfWork)ds).SubmitChanges();
			base.OnAfterItemDelete(ds, itemThatWasDeleted);
			DeleteTimesheetAndActivitySlipTransactions(ds, itemThatWasDeleted as ISAPIEmployeePaymentEvent);
		}

		/// <summary>
		/// Only reversals get extra work after insert. A pay event record is queued in ds, and the
		/// original event's time transactions are removed in a separate session that is submitted
		/// on its own. ReversedEmployeePaymentEventId.Value throws InvalidOperationException if a
		/// reversal has no original id.
		/// </summary>
		protected override void OnAfterItemInserted(IDataSession ds, IEmployeePaymentEvent item)
		{
			base.OnAfterItemInserted(ds, item);

			if (item.IsReversal)
			{
				InsertReversalEmployeePayEvent((IUnitOfWork)ds, item);
				DeleteTimesheetAndActivitySlipTransactionsForReversal(item.ReversedEmployeePaymentEventId.Value);
			}
		}

		/// <summary>
		/// Starts from the base results. Delivery method, cheque-printed and memo are passed as
		/// properties to avoid verifying, and amount and allocated amount as calculable properties.
		/// CheckAndVerifyNonFinancialFieldValidations combines these lists with the base results,
		/// using the item as an IVerifiableProperty.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IEmployeePaymentEvent itemToUpdate)
		{
			var baseResult = base.PerformUpdateValidation(ds, itemToUpdate).ToList();
			List<string> propertiesToAvoidVerification = new List<string>
		                                                     {
		                                                         EmpPayEventDeliveryMethodPropName,
		                                                         EmpPayEventChequeAlreadyPrintedPropName,
		                                                         EmpPayEventMemoPropName
		                                                     };

			List<string> calculablePropertyNames = new List<string>
		                                               {
		                                                   EmpPayEventAmountPropName,
		                                                   EmpPayEventAllocatedAmountPropName
		                                               };

			return
				CheckAndVerifyNonFinancialFieldValidations(
					baseResult, propertiesToAvoidVerification, calculablePropertyNames, (IVerifiableProperty)itemToUpdate);
		}

		/// <summary>
		/// Passes ds to the repository as a unit of work; the deletion is applied there.
		/// </summary>
		private void RemoveAssociatedPayEvent(IDataSession ds, IEmployeePaymentEvent eventToDelete)
		{
            EmployeePaymentEventRepository.RemoveAssociatedPayEvent((IUnitOfWork)ds, eventToDelete.Id);
		}

		/// <summary>
		/// Clears, through the repository, the reference that another event holds to this one as
		/// the event it reversed.
		/// </summary>
		private void RemoveReversalReferenceToEvent(IDataSession ds, IEmployeePaymentEvent eventToDelete)
		{
            EmployeePaymentEventRepository.RemoveReversalReferenceToEvent((IUnitOfWork)ds, eventToDelete.Id);
		}

		/// <summary>
		/// Public entry point. It inserts without item validation and ignores warnings, and throws
		/// the collected validation results away. Authorize runs here and again inside the
		/// overload.
		/// </summary>
		public override IEnumerable<IEmployeePaymentEvent> InsertItems(IDataSession ds, IEnumerable<IEmployeePaymentEvent> items)
		{
			Authorize();

			IEnumerable<IValidationResult> validationResults;
			return InsertItems(ds, items, out validationResults, false, true);
		}

		/// <summary>
		/// Prepares and inserts each event in turn and returns the ones InsertItem gave back. Each
		/// element must be an ISAPIEmployeePaymentEvent, or the foreach cast throws. Empty lines
		/// are dropped, reversal time data and liability flags are reset, time transactions are
		/// posted and submitted, dates and an event id are filled, and then the event is inserted.
		/// Validation results from all items are collected into one list shared through the out
		/// parameter.
		/// </summary>
		protected internal override IEnumerable<IEmployeePaymentEvent> InsertItems(
			IDataSession ds,
			IEnumerable<IEmployeePaymentEvent> items,
			out IEnumerable<IValidationResult> validationResults,
			bool validateItem,
			bool ignoreWarnings)
		{
			var validationResultsList = new List<IValidationResult>();
			// The out parameter gets the live list, so results added later in the loop show up
			// through it.
			validationResults = validationResultsList;

			Authorize();

			IList<IEmployeePaymentEvent> eventsToReturn = new List<IEmployeePaymentEvent>();
			foreach (ISAPIEmployeePaymentEvent employeePaymentEvent in items)
			{
				RemoveInvalidLines(employeePaymentEvent);
				RemoveTimesheetAndActivitySlipIdIfReversal(employeePaymentEvent);
				ResetLiabilityFlagIfReversal(employeePaymentEvent);

				// Reversals never post time transactions; their allocation data was already
				// cleared above when the reversal is new.
				if (!employeePaymentEvent.IsReversal && employeePaymentEvent.TimeAllocationData != null)
				{
					// Posts a timesheet transaction only when at least one allocation names a
					// timesheet. That transaction's id is then stored on the event before the
					// event is inserted.
					if (employeePaymentEvent.TimeAllocationData.Count(c => c.TimeSheetId.HasValue) > 0)
					{
						ITimeSheetEntryTransaction timeSheetEntryTransaction = CreateAndPostTimesheetTransaction(ds, employeePaymentEvent);
						employeePaymentEvent.TimeSheetEntryTransactionId = timeSheetEntryTransaction.Id;
					}

					if (employeePaymentEvent.TimeAllocationData.Count(c => c.ActivitySlipId.HasValue) > 0)
					{
						IActivitySlipTransaction activitySlipTransaction = CreateAndPostActivitySlipTransaction(ds, employeePaymentEvent);
						// The activity slip service may return null; in that case the event keeps
						// whatever ActivitySlipTransactionId it had.
						if (!ReferenceEquals(activitySlipTransaction, null))
						{
							employeePaymentEvent.ActivitySlipTransactionId = activitySlipTransaction.Id;
						}
					}
				}

				// Runs after the time transactions and before insert. The whole batch is passed so
				// that duplicate-cheque checks also see ids already given to earlier items in this
				// call.
				UpdateEventIdIfNull(ds, employeePaymentEvent, items);

				UpdateDatesOnHourlyWagesLines(employeePaymentEvent);

				IEnumerable<IValidationResult> validationResultEnumerable;
				// A null result or null validation list is skipped, so the returned list can be
				// shorter than the input.
				IEmployeePaymentEvent newEvent = InsertItem(ds, employeePaymentEvent, validateItem, out validationResultEnumerable, ignoreWarnings, true);
				if (validationResultEnumerable != null)
				{
					validationResultsList.AddRange(validationResultEnumerable);
				}
				if (newEvent != null)
				{
					eventsToReturn.Add(newEvent);
				}
			}

			return eventsToReturn;
		}

		/// <summary>
		/// Applies only to new reversals. The time allocation list is emptied and both transaction
		/// ids cleared, so the reversal does not point at the original event's timesheet or
		/// activity slip transactions.
		/// </summary>
		private void RemoveTimesheetAndActivitySlipIdIfReversal(ISAPIEmployeePaymentEvent employeePaymentEvent)
		{
			if (employeePaymentEvent.IsNew && employeePaymentEvent.IsReversal)
			{
				employeePaymentEvent.TimeAllocationData.Clear();
				employeePaymentEvent.TimeSheetEntryTransactionId = null;
				employeePaymentEvent.ActivitySlipTransactionId = null;
			}
		}

		/// <summary>
		/// For a reversal, every line that UpdateLiabilityPaidOnLine recognises gets
		/// IsLiabilityPaid set to false. Other line types are passed through unchanged.
		/// </summary>
		private void ResetLiabilityFlagIfReversal(ISAPIEmployeePaymentEvent employeePaymentEvent)
		{
			if (employeePaymentEvent.IsReversal)
			{
				foreach (IEmployeePaymentEventLineBase line in employeePaymentEvent.Lines)
				{
					UpdateLiabilityPaidOnLine(line, false);
				}
			}
		}

		/// <summary>
		/// Fills missing dates on hour-based wage lines from the event's pay period. Only lines
		/// with non-zero hours (negative included) are touched, and each date is filled on its own.
		/// Example: Hours 8, no StartDate and an EndDate already set gives StartDate =
		/// PayPeriodStart, and EndDate stays as it was.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification = "All the complexity is reasonable")]
		private static void UpdateDatesOnHourlyWagesLines(ISAPIEmployeePaymentEvent paymentEvent)
		{
			foreach (IEmployeePaymentEventFinancialAndHourlyLine wagesLine in paymentEvent.Lines.OfType<IEmployeePaymentEventFinancialAndHourlyLine>())
			{
				if (wagesLine.Hours != 0)
				{
					if (!wagesLine.StartDate.HasValue)
					{
						wagesLine.StartDate = paymentEvent.PayPeriodStart;
					}
					if (!wagesLine.EndDate.HasValue)
					{
						wagesLine.EndDate = paymentEvent.PayPeriodEnd;
					}
				}
			}
		}

		/// <summary>
		/// Drops lines that carry nothing. A plain financial line goes when its amount is 0. A
		/// financial-and-hourly line goes only when both hours and amount are 0. An entitlement
		/// line goes when hours are 0. Example: a wage line with 5 hours and amount 0 stays, and a
		/// salary line with amount 0 is removed.
		/// </summary>
		private static void RemoveInvalidLines(ISAPIEmployeePaymentEvent paymentEvent)
		{
			// ToList copies the matching lines first, so Remove does not change Lines while they
			// are still being enumerated.
			paymentEvent.Lines.OfType<ISAPIEmployeePaymentEventFinancialLine>()
				.Select(financialLine => new
							 {
								 financialLine,
								 wageLine = financialLine as ISAPIEmployeePaymentEventFinancialAndHourlyLine
							 })
				.Where(a => a.wageLine == null ? a.financialLine.Amount.Value == 0 : a.wageLine.Hours == 0 && a.wageLine.Amount.Value == 0)
				.Select(a => a.financialLine).ToList()
				.ForEach(l => paymentEvent.Lines.Remove(l));

			paymentEvent.Lines.OfType<ISAPIEmployeePaymentEventEntitlementLine>()
				.Where(l => l.Hours == 0)
				.Select(l => l).ToList()
				.ForEach(l => paymentEvent.Lines.Remove(l));
		}

		/// <summary>
		/// Created on first use and then kept in _employeePayrollDetailsRepository;
		/// GetEmployeePayrollDetailsId does not use this cache and asks the factory again.
		/// </summary>
		private IEmployeePayrollDetailsRepository EmployeePayrollDetailsRepository
		{
			get
			{
				return _employeePayrollDetailsRepository ??
					   (_employeePayrollDetailsRepository =
						   (IEmployeePayrollDetailsRepository)
						   CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>());
			}
		}

		/// <summary>
		/// Makes sure each entitlement id has an accrual row for the given year. The HashSet
		/// removes repeated ids, and ids that already have a row for that year are removed before
		/// rows are created. Example: ids 3, 5, 5 when a row for 3 already exists for the year adds
		/// a single new row, for 5.
		/// </summary>
		private void InitializeEntitlements(ISAPIEmployeePayrollDetails employeePayrollDetails, int year, IEnumerable<int> entitlementIds)
		{
			var newIds = new HashSet<int>(entitlementIds);

			IEnumerable<int> alreadyDefinedIds =
				from x in employeePayrollDetails.EntitlementAccruals
				where x.PayrollYear == year && newIds.Contains(x.EntitlementPayrollCategoryId)
				select x.EntitlementPayrollCategoryId;

			newIds.ExceptWith(alreadyDefinedIds);

			foreach (int entitlementId in newIds)
			{
				IEmployeePayrollDetailsEntitlementAccrual entAccrual = EmployeePayrollDetailsRepository.GetNewEntitlementAccrual(entitlementId, year);

				employeePayrollDetails.EntitlementAccruals.Add(entAccrual);
			}
		}

		/// <summary>
		/// Works out net hours per entitlement category from the event. Entitlement lines add their
		/// hours, and hourly wage lines linked to an entitlement subtract theirs. Example: an
		/// entitlement line for category 7 with 4 hours and a wage line for 7 with 8 hours give -4.
		/// Accrual rows are created for the event's payroll year. When that year is earlier than
		/// the current year, carry-overs in the later years are adjusted. Throws ArgumentException
		/// when the card is missing or has no payroll details.
		/// </summary>
		private void UpdateEmployeePayrollDetailsEntitlementAccruals(IUnitOfWork uow, IEmployeePaymentEvent item, bool isDeletion = false)
		{
			if (!item.CardId.HasValue)
			{
				throw new ArgumentException("IEmployeePaymentEvent.CardId cannot be null.");
			}
			var employeePayrollDetails = EmployeePayrollDetailsRepository.GetEmployeePayrollDetailsByEmployee(uow, item.CardId.Value);
			if (employeePayrollDetails == null)
			{
				throw new ArgumentException("IEmployeePaymentEvent.CardId is not a valid employee.");
			}
			// The current payroll year from payroll settings is the last year whose carry-over is
			// adjusted.
			int currentYear =
				CompanyFile.Application.CreateService<ISAPIPayrollSettingsService>(CompanyFile).GetPayrollSettings(uow).CurrentYear;
			// The payroll year of the event's date; rows for this year are the ones
			// InitializeEntitlements creates.
			int payrollYear = DateUtility.GetPayrollYear(item.DateOccurred);
			var newHoursData = from t in item.Lines.OfType<IEmployeePaymentEventEntitlementLine>()
							   select new { EntitlementId = t.EntitlementPayrollCategoryId, t.Hours };
			var negHoursData = from t in item.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>()
							   where t.EntitlementPayrollCategoryId.HasValue
							   select new { EntitlementId = t.EntitlementPayrollCategoryId.Value, Hours = -t.Hours };
			// Concat keeps every line, so two lines with the same entitlement and the same hours
			// both count in HoursSum.
			var newEntitlements =
				(from x in newHoursData.Concat(negHoursData)
				 group x by x.EntitlementId
				 into y
				 select new { y.Key, HoursSum = y.Sum(line => line.Hours) }
				).ToDictionary(x => x.Key, y => y.HoursSum);
			// Only the event's own year gets new rows. Later years are adjusted only where an
			// accrual row already exists.
			InitializeEntitlements(employeePayrollDetails, payrollYear, newEntitlements.Keys);

			// Update carry overs for any reversals in financial year.
			if (payrollYear < currentYear)
			{
				// Limits carry-over changes to categories flagged EndYearCarryOverEntitlement that
				// also appear on this event, so other categories' carry-overs are never changed.
				HashSet<int> accruedEntitlementIds =
					EntitlementPayrollCategoryRepository.GetAllItemsE(uow)
														.Where(
															x =>
															x.EndYearCarryOverEntitlement &&
															newEntitlements.Keys.Contains(x.Id))
														.Select(x => x.Id)
														.ToSet();

				// Each year after the event's year, up to and including the current year, takes
				// the event's net hours into its carry-over.
				for (int year = payrollYear + 1; year <= currentYear; ++year)
				{
					// Iterates a snapshot of the accrual list; carry-overs are changed on the row
					// objects themselves, and no rows are added or removed here.
					foreach (var entitlementAccrual in
						from x in employeePayrollDetails.EntitlementAccruals.ToList()
						where x.PayrollYear == year && accruedEntitlementIds.Contains(x.EntitlementPayrollCategoryId)
						select x)
					{
						// Example: the event is two years before the current year with net -4
						// hours for category 7; carry-over for 7 drops by 4 in each of the two
						// later years when inserting, and rises by 4 in each of them when
						// deleting.
						entitlementAccrual.CarryOver +=
							(isDeletion ? -1 : 1) * newEntitlements[entitlementAccrual.EntitlementPayrollCategoryId];
					}
				}
			}

			EmployeePayrollDetailsRepository.Update(uow, employeePayrollDetails);
		}

		/// <summary>
		/// Takes the original event's id. It opens its own session and is called from
		/// OnAfterItemInserted. References from the event to its transactions and time allocations
		/// are cleared first, then the transactions are deleted, and everything is submitted
		/// together. An id with no matching event returns without doing anything.
		/// </summary>
		public void DeleteTimesheetAndActivitySlipTransactionsForReversal(int eventId)
		{
			using (var uow = CompanyFile.GetSummaryDataSession(false))
			{
				// Loaded without the new session. The loaded object still holds the transaction
				// ids after the repository clears the references, and those ids are used for the
				// deletes below.
				var eventObj = GetItemById(eventId) as ISAPIEmployeePaymentEvent;

				if (eventObj == null)
				{
                    // Nothing to delete
					return;
				}

				if (eventObj.TimeSheetEntryTransactionId != null)
				{
					EmployeePaymentEventRepository.RemoveTimeSheetEntryTransactionReferenceToEvent(uow, eventId);
				}

				if (eventObj.ActivitySlipTransactionId != null)
				{
					EmployeePaymentEventRepository.RemoveActivitySlipTransactionReferenceToEvent(uow, eventId);
				}

				EmployeePaymentEventRepository.RemoveEmployeePaymentEventTimeAllocationForReversal(uow, eventId);

				DeleteTimesheetAndActivitySlipTransactions(uow, eventObj);

				uow.SubmitChanges();
			}
		}

		/// <summary>
		/// Deletes whichever of the two transactions the event points to, in the caller's session,
		/// without submitting; an event with neither id changes nothing.
		/// </summary>
		private void DeleteTimesheetAndActivitySlipTransactions(IDataSession ds, ISAPIEmployeePaymentEvent eventToDelete)
		{
			if (eventToDelete.TimeSheetEntryTransactionId != null)
			{
				//delete the timesheet entry transaction
				TimeSheetEntryTransactionService.DeleteItem(ds, eventToDelete.TimeSheetEntryTransactionId.Value);
			}

			if (eventToDelete.ActivitySlipTransactionId != null)
			{
				//delete the activity slip transaction
				ActivitySlipTransactionService.DeleteItem(ds, eventToDelete.ActivitySlipTransactionId.Value);
			}
		}

		/// <summary>
		/// A new service is created and cast on each read; this holds for all four service
		/// properties in this group.
		/// </summary>
		private ISAPITimeSheetEntryTransactionService TimeSheetEntryTransactionService
		{
			get { return (ISAPITimeSheetEntryTransactionService)CompanyFile.Application.CreateService<ITimeSheetEntryTransactionService>(CompanyFile); }
		}

		private ISAPIActivitySlipTransactionService ActivitySlipTransactionService
		{
			get { return (ISAPIActivitySlipTransactionService)CompanyFile.Application.CreateService<IActivitySlipTransactionService>(CompanyFile); }
		}

		private ISAPIPayLiabilityEventService PayLiabilityEventService
		{
			get { return (ISAPIPayLiabilityEventService)CompanyFile.Application.CreateService<IPayLiabilityEventService>(CompanyFile); }
		}

		private ISAPIPaySuperannuationEventService PaySuperEventService
		{
			get { return (ISAPIPaySuperannuationEventService)CompanyFile.Application.CreateService<IPaySuperannuationEventService>(CompanyFile); }
		}

		/// <summary>
		/// Builds a timesheet transaction dated on the payment date, with one line per allocation
		/// that names a timesheet and that allocation's HoursPaid. The unit of work is submitted
		/// before returning, which is ahead of the event's own insert in InsertItems.
		/// </summary>
		private ITimeSheetEntryTransaction CreateAndPostTimesheetTransaction(IDataSession ds, IEmployeePaymentEvent insertItem)
		{
			VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)ds;

			ITimeSheetEntryTransaction timeSheetEntryTransaction = TimeSheetEntryTransactionService.GetNewItem();
			timeSheetEntryTransaction.Date = insertItem.DateOccurred;

			foreach (var allocation in insertItem.TimeAllocationData)
			{
				if (allocation.TimeSheetId != null)
				{
					ITimeSheetEntryTransactionLine timeSheetEntryTransactionLine = TimeSheetEntryTransactionService.GetNewTimeSheetEntryTransactionLine();
					timeSheetEntryTransactionLine.TimeSheetEntryId = allocation.TimeSheetId.Value;

					timeSheetEntryTransactionLine.HoursPaid = allocation.HoursPaid;

					timeSheetEntryTransaction.Lines.Add(timeSheetEntryTransactionLine);
				}
			}

			ITimeSheetEntryTransaction returnValue =
			TimeSheetEntryTransactionService.InsertItem(uow, timeSheetEntryTransaction, true);

			uow.SubmitChanges();

			return returnValue;
		}

		/// <summary>
		/// Builds an activity slip transaction dated on the payment date, with one line per
		/// allocation that names an activity slip. HoursPaid is passed to GetNewLine and also set
		/// as PaidToEmployeeAmount. Like the timesheet version, it submits the unit of work before
		/// returning.
		/// </summary>
		private IActivitySlipTransaction CreateAndPostActivitySlipTransaction(IDataSession ds, IEmployeePaymentEvent insertItem)
		{
			VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)ds;

			IActivitySlipTransaction activitySlipTransaction = ActivitySlipTransactionService.GetNewItem();
			activitySlipTransaction.ActivitySlipTransactionDate = insertItem.DateOccurred;

			foreach (var allocation in insertItem.TimeAllocationData)
			{
				if (allocation.ActivitySlipId != null)
				{
					ISAPIActivitySlipTransactionLine activitySlipTransactionLine = (ISAPIActivitySlipTransactionLine)ActivitySlipTransactionService.GetNewLine(allocation.ActivitySlipId.Value, 0, allocation.HoursPaid);

					activitySlipTransactionLine.PaidToEmployeeAmount = allocation.HoursPaid;

					activitySlipTransaction.Lines.Add(activitySlipTransactionLine);
				}
			}

			IActivitySlipTransaction returnValue =
				ActivitySlipTransactionService.InsertItem(uow, activitySlipTransaction, true);
				
			uow.SubmitChanges();

			return returnValue;
		}

        /// <summary>
        /// Adds each line's activity to the payroll category register for the event's year and
        /// period, or subtracts it when itemDeleted is true. Entitlement categories that appear
        /// only on hourly wage lines get a temporary zero-hour entitlement line, so they receive
        /// register activity too; those lines are removed at the end.
        /// </summary>
        private void UpdateEmployeePayrollCategoryHistory(IDataSession ds, IEmployeePaymentEvent item, bool itemDeleted)
        {
            if (item == null)
                throw new ArgumentException("eventToInsert cannot be null");

            // The payroll year is passed to GetFinancialYearAndPeriod, which returns the register
            // year and the period used below.
            short financialYear = (short)DateUtility.GetPayrollYear(item.DateOccurred);

            int year;
            int period;
            // period is used as ElementAt(period - 1), so period 1 selects the first register in
            // the list.
            DateUtility.GetFinancialYearAndPeriod(item.DateOccurred, false, 6, financialYear, out year, out period);
            
            // get Id of the employeePayrollDetails

            var employeePayrollDetailsId = GetEmployeePayrollDetailsId(ds, item);

            var repository =
                (IEmployeePayrollCategoryRegistersRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollCategoryRegisters>();

            
            // Create all new registers
            var existingEntitlementIds = item.Lines.OfType<IEmployeePaymentEventEntitlementLine>().Select(t => t.EntitlementPayrollCategoryId);
            // Except works as a set operation, so two wage lines linked to entitlement 9 give one
            // temporary line for 9. An id that already has an entitlement line gets none.
            var entitlementIds =
                item.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>()
                    .Where(t => t.EntitlementPayrollCategoryId.HasValue)
                    .Select(t => t.EntitlementPayrollCategoryId.Value)
                    .Except(existingEntitlementIds)
                    .ToList();

            foreach (int entitlementId in entitlementIds)
            {
                IEmployeePaymentEventEntitlementLine line = GetNewEntitlementLine();

                line.EntitlementPayrollCategoryId = entitlementId;
                line.Hours = 0;

                item.Lines.Add(line);
            }

            // Deferred: the activities are built while the foreach runs, so the temporary lines
            // added above are included. Every line must also be an IEmployeePaymentEventLineFacet,
            // or the cast throws.
            IEnumerable<PayrollCategoryActivity> categoryActivities =
                item.Lines.Select(l => new PayrollCategoryActivity(((IEmployeePaymentEventLineFacet)l).FacetPayrollCategoryType, ((IEmployeePaymentEventLineFacet)l).FacetPayrollCategoryId, l.LineActivity(item)));

            foreach (PayrollCategoryActivity pc in categoryActivities)
            {
                // save this otherwise the setting been masked.
                repository.CurrentChangeSet = ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)ds).GetChangeSet();

                // The register key combines the year, the employee's payroll details id, and the
                // category id and type from the line.
                var id = new EmployeePayrollCategoryRegistersKey(year, employeePayrollDetailsId, pc.PayrollCategoryId,
                                       pc.PayrollCategoryType);

                // ds must be both a unit of work and a HuxleyDataContext for the two casts in this
                // loop to succeed.
                var payrollCategoryRegister = repository.GetItemByKey((IUnitOfWork)ds, id);

                if (itemDeleted)
                {
                    ((ISAPIDecimalRegister)payrollCategoryRegister.Registers.ElementAt(period - 1)).AddActivity(-pc.Activity);
                }
                else
                {
                    ((ISAPIDecimalRegister)payrollCategoryRegister.Registers.ElementAt(period - 1)).AddActivity(pc.Activity);
                }

                repository.Update((IUnitOfWork)ds, payrollCategoryRegister);
            }

            // Called after the loop ends, so the change set set on the repository applies only to
            // the register lookups above.
            repository.ResetCurrentChangeSet();

            // now remove the temporary lines for non existed entitlements
            foreach (var id in entitlementIds)
            {
                // Local copy captured by the SingleOrDefault lambda. Exactly one temporary line
                // exists per id, because ids with an existing entitlement line were excluded.
                var id1 = id;
                var entitlementLineToRemove = item.Lines.OfType<IEmployeePaymentEventEntitlementLine>().SingleOrDefault(l => l.EntitlementPayrollCategoryId == id1);

                if (entitlementLineToRemove != null)
                {
                    item.Lines.Remove(entitlementLineToRemove);
                }
            }
        }


        /// <summary>
        /// Returns the id of the employee's payroll details. Throws ArgumentException for a null
        /// event and AggregateException when the event has no card id. It gets its repository from
        /// the factory directly rather than through the cached property.
        /// </summary>
        private int GetEmployeePayrollDetailsId(IDataSession ds, IEmployeePaymentEvent eventToInsert)
        {
            if (eventToInsert == null )
            {
                throw new ArgumentException("EventToInsert cannot be null");
            }
            if (!eventToInsert.CardId.HasValue)
            {
                throw new AggregateException("Event has no employee card id");
            }

            IEmployeePayrollDetailsRepository repository = (IEmployeePayrollDetailsRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>();

            return repository.GetEmployeePayrollDetailsByEmployee(ds, eventToInsert.CardId.Value).Id;
        }

    /// <summary>
    /// Fetched and cast to the event repository on every read; most of the persistence calls in
    /// this class go through it.
    /// </summary>
    private IEmployeePaymentEventRepository EmployeePaymentEventRepository
        {
            get
            {
                return
                    (IEmployeePaymentEventRepository)
                    CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePaymentEvent>();
            }
        }

        /// <summary>
        /// Get a new event from an employee payment.
        /// </summary>
        /// <param name="employeePaymentTemplate"> The employee payment template. </param>
        /// <returns> The <see cref="IEmployeePaymentEvent"/>. </returns>
        public IEmployeePaymentEvent GetNewItem(IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // Opens its own unit of work (argument true) only to look up the pay run, and disposes
            // it before returning the unsaved event.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetNewItem(uow, employeePaymentTemplate);
            }
        }

        public IEmployeePaymentEvent GetNewItem(IDataSession ds, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // The pay run is looked up by the template's PayRunId; a missing pay run throws
            // HuxleyApplicationException.
            IPayRun payRun = CompanyFile.Application.CreateService<ISAPIPayRunService>(CompanyFile).GetItemById(ds, employeePaymentTemplate.PayRunId);

            if (payRun == null)
            {
                throw new HuxleyApplicationException(
                    "No pay run.");
            }

            return GetNewItem(ds, payRun, employeePaymentTemplate);
        }

        /// <summary>
        /// Fills a new event from the template and pay run. The account comes from the default for
        /// the template's payment method and may be null. The payment date and pay period come from
        /// the run, and the number of pay periods is standard plus leave in advance: 1 + 2 gives 3.
        /// Template allocations are copied by key, and their amounts are then worked out from the
        /// template's calculated net amount.
        /// </summary>
        public IEmployeePaymentEvent GetNewItem(IDataSession ds, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            ISAPIEmployeePaymentEvent newEmployeePaymentEntry =
                EmployeePaymentEventRepository.GetNewItem(employeePaymentTemplate);

            // Null can be set as account id
            newEmployeePaymentEntry.AccountId = GetDefaultAccountSetting(employeePaymentTemplate);
            newEmployeePaymentEntry.DateOccurred = payRun.PaymentDate;
            newEmployeePaymentEntry.PayPeriodStart = payRun.PayPeriodStart;
            newEmployeePaymentEntry.PayPeriodEnd = payRun.PayPeriodEnd;
            newEmployeePaymentEntry.NumberOfPayPeriods = payRun.StandardPayPeriod + payRun.LeaveInAdvancePeriod;

            if (employeePaymentTemplate.EmployeePaymentTemplateAllocations.Count > 0)
            {
                foreach (var allocation in employeePaymentTemplate.EmployeePaymentTemplateAllocations)
                {
                    IEmployeePaymentTemplateAllocation employeePaymentTemplateAllocation = allocation.Value;

                    ISAPIEmployeePaymentEventAllocation paymentEventAllocationItem = EmployeePaymentEventRepository.GetNewEmployeePaymentEventAllocation(
                        employeePaymentTemplateAllocation.AllocationAmount,
                        employeePaymentTemplateAllocation.AllocationType,
                        employeePaymentTemplateAllocation.BankingDetails);

                    newEmployeePaymentEntry.EmployeePaymentEventAllocations.Add(allocation.Key, paymentEventAllocationItem);
                }
                CalculateAmountsForEmployeePaymentAllocations(newEmployeePaymentEntry, employeePaymentTemplate.CalculatedNetAmount());
            }
            return newEmployeePaymentEntry;
        }


        /// <summary>
        /// Calculates bank file allocation amounts for an Employee Payment Event.
        /// </summary>
        /// <remarks>
        /// Going forward all amount will be calculated in the PaymentEventService. This is to take into account all manual
        /// and future data entry. This method is a standard calculation depending on the type.
        /// </remarks>
        /// <param name="employeePaymentEvent">creating an employee payment event.</param>
        /// <param name="netAmount">net amount for all allocation.</param>
        private static void CalculateAmountsForEmployeePaymentAllocations(IEmployeePaymentEvent employeePaymentEvent, decimal netAmount)
        {
            // Splits netAmount across allocations in key order. Percentages are always taken of
            // the full net amount, not of what remains. Example: net 1000, key 1 is 30 percent,
            // key 2 is fixed 200, key 3 is any type: key 1 gets 300 (remaining 700), key 2 gets
            // 200 (remaining 500) and key 3, the last, gets 500. Fixed amounts are capped at what
            // remains. Amounts of zero or less do not reduce the remainder.
            decimal amountRemaining = netAmount;
            int count = 0;
            foreach (var allocation in employeePaymentEvent.EmployeePaymentEventAllocations.OrderBy(key => key.Key))
            {
                count++;
                var item = allocation.Value;
                // An allocation with no banking details keeps its CalculatedAmount, but it still
                // counts toward count. If it is the last one, no allocation takes the remainder.
                if (item != null && item.BankingDetails != null)
                {
                    decimal amount;
                    // Unless there are exactly the correct number of allocations preceding this one,
                    //  this one will take the remaining amount that still needs to be allocated.
                    //  ie. The last allocation will take whatever is remaining, even if that amount is
                    //  greater than its allocation's percentage.
                    if (count == employeePaymentEvent.EmployeePaymentEventAllocations.Count)
                        amount = amountRemaining;
                    else
                    {
                        switch (item.AllocationType)
                        {
                            case AllocationType.Percentage:
                                // Rounded to 2 places. For example, 33.33 percent of 1000 gives
                                // 333.30.
                                amount =
                                    VALNEVIK.Huxley.Utilities.RoundingUtility.Round((netAmount/100)*item.AllocationAmount,
                                                                                2);
                                break;
                            default:
                                amount = item.AllocationAmount;
                                if (amount > amountRemaining)
                                    amount = amountRemaining;
                                break;
                        }
                    }
                    item.CalculatedAmount = amount;
                    if (amount > 0)
                    {
                        amountRemaining = amountRemaining - amount;
                    }
                }
                // Once the net amount is fully used the loop stops, and later allocations keep
                // whatever CalculatedAmount they already had.
                if (amountRemaining == 0)
                    break;
            }
        }

        /// <summary>
        /// Cash reads the Cash default account, Bank reads ElectronicPayment, and Cheque reads
        /// ElectronicPaymentAlternate. Any other payment method returns null. The three settings
        /// are read together on the first call and are not read again by this instance.
        /// </summary>
        private int? GetDefaultAccountSetting(IEmployeePaymentTemplate employeePaymentTemplate)
        {
            int? actionSetting;
            if (_defaultAccountSettings == null)
            {
                _defaultAccountSettings = new Dictionary<PaymentMethodEmployee, int?>();
                int? cashSetting =
                    CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Cash).AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Cash, cashSetting);
                int? bankSetting =
                    CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                        DefaultAccountSettingType.ElectronicPayment).AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Bank, bankSetting);
                int? chequeSetting =
                    CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                        DefaultAccountSettingType.ElectronicPaymentAlternate).AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Cheque, chequeSetting);
            }
            // set default value
            if (!_defaultAccountSettings.TryGetValue(employeePaymentTemplate.PaymentMethod, out actionSetting))
                actionSetting = null;
            return actionSetting;
        }

        /// <summary>
        /// Get a new line.
        /// </summary>
        /// <returns> A new <see cref="IEmployeePaymentEventLine"/>. </returns>
        public IEmployeePaymentEventLine GetNewLine()
        {
            // Each line and allocation factory from here through
            // GetNewEmployeePaymentEventAllocation calls Authorize before asking the repository;
            // the GetNewItem overloads above do not.
            Authorize();
            return EmployeePaymentEventRepository.GetNewLine();
        }

        /// <summary>
        /// Get a new tax line.
        /// </summary>
        /// <returns> A new <see cref="IEmployeePaymentEventTaxLine"/>. </returns>
        public IEmployeePaymentEventTaxLine GetNewTaxLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewTaxLine();
        }

        /// <summary>
        /// Get a new entitlement line.
        /// </summary>
        /// <returns> A new <see cref="IEmployeePaymentEventEntitlementLine"/>. </returns>
        public IEmployeePaymentEventEntitlementLine GetNewEntitlementLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewEntitlementLine();
        }

        public IEmployeePaymentEventDeductionLine GetNewDeductionLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewDeductionLine();
        }

        public IEmployeePaymentEventExpenseLine GetNewExpenseLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewExpenseLine();
        }

        public IEmployeePaymentEventHourlyWagesLine GetNewHourlyWagesLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewHourlyWagesLine();
        }

        public IEmployeePaymentEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewSuperannuationDeductionAfterTaxLine();
        }

        public IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewSuperannuationDeductionBeforeTaxLine();
        }

        public IEmployeePaymentEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine()
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewSuperannuationExpenseLine();
        }

        public IEmployeePaymentEventFinancialLineJobAllocation GetNewEmployeePaymentEventLineJobAllocation(int jobId, decimal amount)
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewEmployeePaymentEventLineJobAllocation(jobId, amount);
        }

        public IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId, decimal hoursPaid)
        {
            Authorize();
            return EmployeePaymentEventRepository.GetNewPayRunTimeAllocationData(timesheetId, activitySlipId, hoursPaid);
        }

        public IEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation()
        {
            Authorize();
            // These two allocation factories reach the repository through the inherited Repository
            // property, cast, rather than through EmployeePaymentEventRepository.
            return ((IEmployeePaymentEventRepository)this.Repository).GetNewEmployeePaymentEventAllocation();
        }

        public IEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails)
        {
            Authorize();
            return ((IEmployeePaymentEventRepository)this.Repository).GetNewEmployeePaymentEventAllocation(amount, allocationType, bankingDetails);
        }

        /// <summary>
        /// Builds a Payment-type journal transaction using the event's id and memo. A non-negative
        /// event amount credits the payment account and a negative one debits it, each for the
        /// absolute value. Example: 1500 credits 1500 and -1500 debits 1500. When there is no
        /// account, no payment-account line is added. The line journal lines are then merged into
        /// the transaction.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IEmployeePaymentEvent accountingEvent)
        {
            var journalTransaction = CreateNewJournalTransaction(accountingEvent, SourceJournalType.Payment);
            journalTransaction.EventIdentifier = accountingEvent.EventId;
            journalTransaction.Description = accountingEvent.Memo;

            bool isCredit = accountingEvent.Amount.Value >= decimal.Zero;

            if (accountingEvent.AccountId != null)
            {
                var eventAccountId = accountingEvent.AccountId.Value;
                var amount = global::System.Math.Abs(accountingEvent.Amount.Value);
                var journalLine = JournalServiceInstance.GetNewJournalLine(eventAccountId, amount, decimal.Zero, isCredit, null, accountingEvent.Memo);
                JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine);
            }

            var eventLines = CreateEmployeePaymentEventLineJournalLines(accountingEvent.Lines);
            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, eventLines);

            return journalTransaction;
        }

        /// <summary>
        /// Turns event lines into journal lines, grouped by line type in a fixed order: salary,
        /// hourly wages, deductions, super before tax, super after tax, tax, expenses and super
        /// expenses. Each group is merged into journalLines through
        /// ConsolidateLinesIntoJournalLines. Expense and super expense lines are passed twice:
        /// first as credits to their own account, then as debits to their expense account.
        /// </summary>
        private IEnumerable<IJournalLine> CreateEmployeePaymentEventLineJournalLines(IEnumerable<IEmployeePaymentEventLineBase> lines)
        {
            var journalLines = new List<IJournalLine>();

            #region Salary Lines
            // OfType filters are deferred, so each one is evaluated only when its SelectMany below
            // is consumed.
            var salaryLines = lines.OfType<IEmployeePaymentEventLine>();
            #endregion

            #region Hourly Wages Lines

            var hourlyWagesLines = lines.OfType<IEmployeePaymentEventHourlyWagesLine>();

            #endregion

            #region Deduction Lines

            var deductionLines = lines.OfType<IEmployeePaymentEventDeductionLine>();

            #endregion

            #region Super Deduction Before Tax

            var superAnnuationDeductionBeforeTaxLines = lines.OfType<IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine>();

            #endregion

            #region Super Deduction After Tax

            var superAnnuationDeductionAfterTaxLines = lines.OfType<IEmployeePaymentEventSuperannuationDeductionAfterTaxLine>();

            #endregion

            #region Tax Lines

            var taxLines = lines.OfType<IEmployeePaymentEventTaxLine>();

            #endregion

            #region Expense Lines

            var expenseLines = lines.OfType<IEmployeePaymentEventExpenseLine>();

            #endregion

            #region Super Annuation Expense Lines

            var superAnnuationExpenseLines = lines.OfType<IEmployeePaymentEventSuperannuationExpenseLine>();

            #endregion

            #region Expense Line Employee

            // Salary lines: positive amounts are debited to the line's account and split by job
            // allocation.
            var expenseLinesEmployee = salaryLines
                .SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, expenseLinesEmployee);

            #endregion

            #region Hourly Wages Lines

            var wagesJournalLines = hourlyWagesLines.SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(
                journalLines, wagesJournalLines);

            #endregion

            #region Deduction Lines

            // Deductions, both superannuation deductions and tax lines use creditPositiveAmounts
            // true, so positive amounts are credited.
            var deductionJournalLines = deductionLines.SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(
                journalLines, deductionJournalLines);

            #endregion

            #region Super Deduction Before Tax

            var superDeductionBeforeTaxJournalLines = superAnnuationDeductionBeforeTaxLines.SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(
                journalLines, superDeductionBeforeTaxJournalLines);

            #endregion

            #region Super Deduction After Tax

            var superDeductionAfterTaxJournalLines = superAnnuationDeductionAfterTaxLines.SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(
                journalLines, superDeductionAfterTaxJournalLines);

            #endregion

            #region Tax Lines

            var taxLinesJournalLines = taxLines.SelectMany(l => CreateJournalLines(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, taxLinesJournalLines);

            #endregion

            #region Expense Lines

            // Credit side: the whole amount goes to the line's own account in one entry, with job
            // allocations ignored.
            var expenseJournalLinesCredit = expenseLines.SelectMany(l => CreateJournalLines(l, false));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, expenseJournalLinesCredit);

            // Debit side: the amount goes to ExpenseAccountId, split by job allocation. Example:
            // amount 100 with 60 allocated to job J debits 60 against J and 40 with no job, while
            // the credit pass above credited 100.
            var expenseJournalLinesDebit = expenseLines.SelectMany(l => CreateJournalLines(l, true));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, expenseJournalLinesDebit);

            #endregion

            #region Super Annuation Lines
            var superAnnuationExpenseLinesCredit = superAnnuationExpenseLines.SelectMany(l => CreateJournalLines(l, false));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, superAnnuationExpenseLinesCredit);

            var superAnnuationExpenseLinesDebit = superAnnuationExpenseLines.SelectMany(l => CreateJournalLines(l, true));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, superAnnuationExpenseLinesDebit);
            #endregion

            return journalLines;
        }

        /// <summary>
        /// Create journal lines from a superannuation expense line.
        /// </summary>
        /// <param name="superExpenseLine">The super expense line</param>
        /// <param name="createExpenseAccountLine">
        /// true if you want to create a debit line for the superannuation account defined on the line;
        /// false if you want to create a credit on the line's payable account.
        /// </param>
        /// <returns>The journal lines</returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationExpenseLine superExpenseLine, bool createExpenseAccountLine)
        {
            // Passing true, true selects the overload whose third parameter is ignoreJobs, because
            // a bool cannot convert to int?. The ExpenseAccountId call selects the overload with
            // an account, and job allocations are left on.
            return createExpenseAccountLine
                    ? CreateJournalLinesForFinancialLine(superExpenseLine, false, superExpenseLine.ExpenseAccountId)
                    : CreateJournalLinesForFinancialLine(superExpenseLine, true, true);
        }

        /// <summary>
        /// Create journal lines from an expense line.
        /// </summary>
        /// <param name="expenseLine">The expense line</param>
        /// <param name="createExpenseAccountLine">
        /// true if you want to create a debit line on the line's expense account;
        /// false if you want to create a credit on the line's payable account.
        /// </param>
        /// <returns>The journal lines</returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventExpenseLine expenseLine, bool createExpenseAccountLine)
        {
            // Same split as the superannuation expense overload above: the debit goes to the
            // expense account with jobs, and the credit goes to the line's account without jobs.
            return createExpenseAccountLine
                    ? CreateJournalLinesForFinancialLine(expenseLine, false, expenseLine.ExpenseAccountId)
                    : CreateJournalLinesForFinancialLine(expenseLine, true, true);
        }

        private IEnumerable<IJournalLine> CreateJournalLinesForFinancialLine(IEmployeePaymentEventFinancialLine financeLine)
        {
            return CreateJournalLinesForFinancialLine(financeLine, false);
        }

        private IEnumerable<IJournalLine> CreateJournalLinesForFinancialLine(IEmployeePaymentEventFinancialLine financeLine, bool creditPositiveAmounts, bool ignoreJobs = false)
        {
            return CreateJournalLinesForFinancialLine(financeLine, creditPositiveAmounts, null, ignoreJobs);
        }

        /// <summary>
        /// Emits one entry per non-zero job allocation, plus one entry with no job for whatever the
        /// allocations leave over. Example: amount 100 with allocations 30 and 50 gives entries of
        /// 30, 50 and 20. If the allocations add up to 120, the remainder is -20 and lands on the
        /// opposite side. A zero amount with no allocations gives no entries. The account override,
        /// when given, replaces the line's AccountId.
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLinesForFinancialLine(IEmployeePaymentEventFinancialLine financeLine, bool creditPositiveAmounts, int? expenseAccount, bool ignoreJobs = false)
        {
            var retVal = new List<IJournalLine>();
            decimal lineAmount = financeLine.Amount.Value;
            var jobAllocationsAmount = decimal.Zero;
            var journalLineAccount = expenseAccount.HasValue ? expenseAccount.Value : financeLine.AccountId;

            if (!ignoreJobs)
                foreach (var allocation in financeLine.JobAllocationList)
                {
                    if (allocation.Amount.Value != decimal.Zero)
                    {
                        bool isCredit = GetIsCredit(allocation.Amount.Value, creditPositiveAmounts);
                        decimal amount = global::System.Math.Abs(allocation.Amount.Value);
                        retVal.Add(CreateNewJournalLine(journalLineAccount, allocation.JobId, "", amount, 0, isCredit: isCredit));
                        jobAllocationsAmount += allocation.Amount.Value;
                    }
                }

            // With ignoreJobs true, jobAllocationsAmount stays 0, so any non-zero line amount
            // becomes a single entry with no job.
            if (lineAmount != jobAllocationsAmount)
            {
                // this is either because there are no allocations at all,
                // or the allocations don't fully add up to the amount.
                decimal singleJAllocationAmount = lineAmount - jobAllocationsAmount;
                bool isCredit = GetIsCredit(singleJAllocationAmount, creditPositiveAmounts);
                decimal amount = global::System.Math.Abs(singleJAllocationAmount);
                retVal.Add(CreateNewJournalLine(journalLineAccount, null, "", amount, 0, isCredit: isCredit));
            }

            return retVal;
        }

        /// <summary>
        /// With creditPositiveAmounts false, only negative amounts are credits. With true, zero and
        /// positive amounts are credits. Example: -50 with false is a credit, and -50 with true is
        /// a debit.
        /// </summary>
        private static bool GetIsCredit(decimal allocationAmount, bool creditPositiveAmounts)
        {
            return !creditPositiveAmounts ? !(allocationAmount >= decimal.Zero) : allocationAmount >= decimal.Zero;
        }

        /// <summary>
        /// Salary and hourly wage lines both use the debit-positive convention through the
        /// single-argument financial overload.
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventLine financeLine)
        {
            return CreateJournalLinesForFinancialLine(financeLine);
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventHourlyWagesLine hourlyWagesLine)
        {
            return CreateJournalLinesForFinancialLine(hourlyWagesLine);
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventDeductionLine deductionLine)
        {
            return CreateJournalLinesForFinancialLine(deductionLine, true);
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine superDeductionBeforeTaxLine)
        {
            return CreateJournalLinesForFinancialLine(superDeductionBeforeTaxLine, true);
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationDeductionAfterTaxLine superDeductionAfterTaxLine)
        {
            return CreateJournalLinesForFinancialLine(superDeductionAfterTaxLine, true);
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventTaxLine taxLine)
        {
            return CreateJournalLinesForFinancialLine(taxLine, true);
        }

        /// <summary>
        /// Determines whether or not the specified employee card id has reference to any events in a repository.
        /// </summary>
        /// <param name="session">Session object.</param>
        /// <param name="cardId">The card id of the employee.</param>
        /// <returns> A bool indicating if the card is referenced by an event. </returns>
        public bool HasReferenceToEmployee(IDataSession session, int cardId)
        {
            // The check is made in the repository, using the caller's session.
            return EmployeePaymentEventRepository.HasReferenceToEmployee(session, cardId);
        }

        /// <summary>
        /// Determines whether or not the specified deduction payroll category id has reference to any events in a repository.
        /// </summary>
        /// <param name="session">Session object.</param>
        /// <param name="deductionPayrollCategoryId">The id of the deduction payroll category.</param>
        /// <returns> A bool indicating if the deduction payroll category is referenced by an event. </returns>
        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        /// <summary>
        /// Set the 'IsChequeAlreadyPrinted' flags on the passed <see cref="IEmployeePaymentEvent"/>s
        /// and update them.
        /// </summary>
        /// <param name="eventIds"> The event id's to check for update. </param>
        /// <param name="chequeNumbers"> The cheque numbers to use. </param>
        public void SetChequeAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> chequeNumbers)
        {
            // Opens a summary session (argument false) and submits it after the flags and any
            // cheque numbers have been set.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
            {
                SetChequeAlreadyPrinted(uow, eventIds, chequeNumbers);
                uow.SubmitChanges();
            }
        }

        public void UpdateDocumentActionPerformed(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            // The submit happens inside the transaction scope, and Complete runs only if it
            // succeeds. If an exception is thrown earlier, the scope is disposed without being
            // completed.
            using (var txn = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
                {
                    UpdateDocumentActionPerformed(uow, ids, documentActionPerformed);
                    uow.SubmitChanges();
                }
                txn.Complete();
            }
        }

        public void UpdateDocumentActionPerformed(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            EmployeePaymentEventRepository.UpdateDocumentActionPerformed((IUnitOfWork)ds, eventIds, documentActionPerformed);
        }

        public void ReimburseExpenses(int eventId, int lineId, int jobId)
        {
            // Reimburse and un-reimburse each open their own unit of work (argument false) and
            // submit right after the repository call.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                this.EmployeePaymentEventRepository.ReimburseExpenses(uow, eventId, lineId, jobId);
                uow.SubmitChanges();
            }
        }

        public void UnReimburseExpenses(int eventId, int lineId, int jobId)
        {
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                this.EmployeePaymentEventRepository.UnReimburseExpenses(uow, eventId, lineId, jobId);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Simple check if there are events in the repository.
        /// </summary>
        /// <returns> True if there are events, otherwise False. </returns>
        public bool HasEvents()
        {
            // Opens a summary session (argument true) only for the existence check and disposes it
            // afterwards.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetSummaryDataSession(true))
            {
                return ((IEmployeePaymentEventRepository)Repository).HasEvents(uow);
            }
        }

        /// <summary>
        /// Set the 'IsChequeAlreadyPrinted' flags on the passed <see cref="IEmployeePaymentEvent"/>s
        /// and update them.
        /// </summary>
        /// <param name="uow"> The <see cref="IUnitOfWork"/> to use. </param>
        /// <param name="eventIds"> The event id's to check for update. </param>
        /// <param name="chequeNumbers"> The cheque numbers to use. </param>
        private void SetChequeAlreadyPrinted(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, IEnumerable<int> eventIds, IEnumerable<string> chequeNumbers)
        {
            // Pairs event ids with cheque numbers by position, so both sequences must have the
            // same count or ArgumentException is thrown. Both are re-enumerated through ElementAt
            // on each pass.
            if (chequeNumbers.Count() != eventIds.Count())
            {
                throw new ArgumentException("chequeNumber count must match eventIds count.");
            }

            // This should only be the same number as # of id's passed in.
            for (int i = 0; i < eventIds.Count(); i++)
            {
                var eventItem = EmployeePaymentEventRepository.GetItemById(uow, eventIds.ElementAt(i));

                // Only events with an account whose id differs from the cheque number take the new
                // number. The account's sequence is then set to that number through
                // Convert.ToInt32, which throws FormatException for non-numeric text. Example: an
                // id of "100" with cheque "105" sets the id and the sequence to 105.
                if (eventItem.AccountId != null && eventItem.EventId != chequeNumbers.ElementAt(i))
                {
                    eventItem.EventId = chequeNumbers.ElementAt(i);
                    CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(
                        CompanyFile).SetSequenceValue(uow, eventItem.AccountId.Value, Convert.ToInt32(eventItem.EventId));
                }

                // Every listed event is marked printed and updated, whether or not its number
                // changed.
                eventItem.ChequeAlreadyPrinted = true;
                EmployeePaymentEventRepository.Update(uow, eventItem);
            }
        }

        public override IEmployeePaymentEvent GetReversal(IEmployeePaymentEvent originalEvent)
        {
            // The reversal starts from GetDuplicateItem on the original. After Reverse() it is
            // linked back to the original and marked as not electronically processed, and it is
            // not saved here.
            var reversal = EmployeePaymentEventRepository.GetDuplicateItem((ISAPIEmployeePaymentEvent)originalEvent);
            reversal.Reverse();
            reversal.ReversedEmployeePaymentEventId = originalEvent.Id;
            reversal.IsElectronicallyProcessed = false;
            // The memo uses the reversal's EventId as it is at this point. UpdateEventIdIfNull
            // later replaces it only when it is empty.
            reversal.Memo = String.Format(Languages.ReversalMemoText, reversal.EventId,
                                          LocalisationHelper.GetFormattedDateShort(reversal.DateOccurred, CompanyFile.Culture.CultureInfo));
            return reversal;
        }

        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return EmployeePaymentEventRepository.HasReferenceToJob(ds, jobId);
        }

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToCategoryId((IUnitOfWork)ds, categoryId);
        }

        /// <summary>
        /// Each event that references the category gets it cleared and is saved with
        /// UpdateItemWithNoValidation, so no validation rules run on it.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPIEmployeePaymentEvent evt in GetEventsReferenceCategoryId(ds, categoryId))
            {
                evt.CategoryId = null;
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        private IEnumerable<ISAPIEmployeePaymentEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new EmployeePaymentEventQuery();
            query.Add(new EmployeePaymentEventCategoryIdCriterion(categoryId));
            return EmployeePaymentEventRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// For each event that uses the job, only the first allocation with that job is removed
        /// from each financial line. The event is then saved without validation.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var paymentEvents = EmployeePaymentEventRepository.GetEmployeePaymentByJobId(ds, jobId);
            foreach (ISAPIEmployeePaymentEvent evt in paymentEvents)
            {

                foreach (var financialLine in evt.Lines.OfType<IEmployeePaymentEventFinancialLine>())
                {
                    var itemToRemove = financialLine.JobAllocationList.FirstOrDefault(ja => ja.JobId == jobId);

                    if (itemToRemove != null)
                    {
                        financialLine.JobAllocationList.Remove(itemToRemove);
                    }
                }

                UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// On update the card name is copied again, and a new contact log entry is added each time,
        /// whenever the company preference is on.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IEmployeePaymentEvent eventToUpdate)
        {
            base.OnUpdateEvent(ds, eventToUpdate);

            AddName((IUnitOfWork)ds, eventToUpdate);
            AddContactLogForEveryCheque(ds, eventToUpdate);
        }

        /// <summary>
        /// Fills an empty EventId before update validation. Events with an electronic payment line
        /// take the company-wide EmployeeCashPayment sequence. Other events take their account's
        /// sequence when they have an account and the sequence returns non-empty text. Unlike the
        /// insert version, an existing numeric id is never written back to the sequence.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IEmployeePaymentEvent item)
        {
            // Generate EventID if none exists.
            var sequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(
                CompanyFile);

            if (item.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Count() > 0)
            {
                if (String.IsNullOrEmpty(item.EventId))
                    item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds,
                                                                                    IdentifierSequenceEventType.
                                                                                        EmployeeCashPayment);
            }
            else
            {
                var accountIdentifierSequenceService =
                    CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(
                        CompanyFile);
                if (String.IsNullOrEmpty(item.EventId))
                {
                    if (item.AccountId != null)
                    {
                        string eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, (int)item.AccountId);
                        if (eventId != String.Empty)
                            item.EventId = eventId;
                    }
                }
            }
        }

        /// <summary>
        /// Same id rules as the update version, with one addition: an account event that already
        /// has a numeric EventId sets the account's sequence to that number. EventId is then
        /// replaced with the formatted value SetSequenceValue returns. Example: "250" sets the
        /// sequence to 250. A non-numeric id such as "A12" is left as it is.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IEmployeePaymentEvent item)
        {
            // Generate EventID if none exists.
            var sequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(
                CompanyFile);

            if (item.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Count() > 0)
            {
                // can use server EFT id because only electronic files are created
                if (String.IsNullOrEmpty(item.EventId))
                    item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds,
                                                                                    IdentifierSequenceEventType.
                                                                                        EmployeeCashPayment);
            }
            else if (item.AccountId != null)
            {

                var accountIdentifierSequenceService =
                    CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(
                        CompanyFile);

                if (String.IsNullOrEmpty(item.EventId))
                {
                    string eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, (int)item.AccountId);
                    if (eventId != String.Empty)
                    {
                        item.EventId = eventId;
                    }
                    return;
                }
                else
                {
                    int number;
                    if (int.TryParse(item.EventId, out number))
                    {
                        item.EventId = accountIdentifierSequenceService.SetSequenceValue(ds, (int)item.AccountId, number);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an error-code result when any pay liability event references this payment. Base
        /// delete results come first in the list.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IEmployeePaymentEvent itemToDelete)
        {
            List<IValidationResult> validationResults = new List<IValidationResult>();
            validationResults.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

            if (PayLiabilityEventService.HasEventsReferenceEmployeePaymentEventId(ds, itemToDelete.Id))
                validationResults.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.EmployeePaymentDeleteEventHasPayLiability });

            return validationResults;
        }

        protected override IEnumerable<IValidationResult> PerformInsertValidation(
            IDataSession ds, IEmployeePaymentEvent itemToInsert)
        {
            // The cast requires the base result to be an IList, and the warning is added to that
            // same list.
            IList<IValidationResult> validationResults = (IList<IValidationResult>)base.PerformInsertValidation(ds, itemToInsert);

            // Reversals under STP phase-2 registration get a warning when any line's category id
            // is among the old lump sum E wage categories. Only the facet's category id is
            // compared here, not its category type.
            if (itemToInsert.IsReversal && GetStpPhase2Registration())
            {
                IEnumerable<int> checkedId =
                    WagesPayrollCategoryRepository.GetAllOldLumpSumEWages(ds).Select(l => l.Id);
                if (!itemToInsert.Lines.Where(l => checkedId.Contains(((IEmployeePaymentEventLineFacet)l).FacetPayrollCategoryId)).IsEmpty<IEmployeePaymentEventLineBase>())
                {
                    validationResults.Add(new ValidationResult
                        { BusinessObject = itemToInsert, Code = ValidationCodes.ReverseOldLumpSumEWages, Severity = Severity.Warning });
                }
            }
            return validationResults;
        }

        /// <summary>
        /// Returns false when the property is missing, is not a boolean property, or holds no
        /// value.
        /// </summary>
        private bool GetStpPhase2Registration()
        {
            var stpRegistration =
                    CompanyFile.Application.CreateService<ICompanyPropertyService>(CompanyFile).GetProperty(KnownCompanyProperty.STPPhase2Registration)
                    as ICompanyPropertyBool;

            if (stpRegistration != null)
            {
                return stpRegistration.Value ?? false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A payment is not financially editable when the base says so, when it has been
        /// electronically processed, when any liability on it is marked paid, or when any pay
        /// liability or pay superannuation event references it.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IEmployeePaymentEvent evt, bool? isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            if ((evt.IsElectronicallyProcessed.HasValue && evt.IsElectronicallyProcessed.Value) || HasLiabilityBeenPaid(evt))
                return false;

            if (PayLiabilityEventService.HasEventsReferenceEmployeePaymentEventId(ds, evt.Id))
                return false;

            if (PaySuperEventService.HasEventsReferenceEmployeePaymentEventId(ds, evt.Id))
                return false;

            return true;
        }

        /// <summary>
        /// Checks the concrete line classes for a paid liability and returns true at the first
        /// match; hourly wages and salary lines are not checked.
        /// </summary>
        private static bool HasLiabilityBeenPaid(IEmployeePaymentEvent evt)
        {
            if (evt.Lines
                .OfType<EmployeePaymentEventTaxLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }

            if (evt.Lines
                .OfType<EmployeePaymentEventDeductionLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }

            if (evt.Lines
                .OfType<EmployeePaymentEventExpenseLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }

            if (evt.Lines
                .OfType<EmployeePaymentEventSuperannuationDeductionAfterTaxLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }
            if (evt.Lines
                .OfType<EmployeePaymentEventSuperannuationDeductionBeforeTaxLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }
            if (evt.Lines
                .OfType<EmployeePaymentEventSuperannuationExpenseLine>()
                .Any(l => l.IsLiabilityPaid))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same conditions as EstablishIsFinanciallyEditable, so a payment is deletable
        /// under exactly the same conditions that make it editable.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IEmployeePaymentEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            if ((evt.IsElectronicallyProcessed.HasValue && evt.IsElectronicallyProcessed.Value) || HasLiabilityBeenPaid(evt))
                return false;

            if (PayLiabilityEventService.HasEventsReferenceEmployeePaymentEventId(ds, evt.Id))
                return false;

            if (PaySuperEventService.HasEventsReferenceEmployeePaymentEventId(ds, evt.Id))
                return false;

            return true;
        }

        /// <summary>
        /// Adds a contact log entry for the employee card, dated on the payment date, when the
        /// company preference is on and the event has a card. The amount is formatted with the "C"
        /// currency format of the current thread culture, followed by the event id.
        /// </summary>
        private void AddContactLogForEveryCheque(IDataSession ds, IEmployeePaymentEvent employeePaymentEvent)
        {
            if (employeePaymentEvent.CardId == null)
                return;

            IIntCompanyPreferences preferences =
                (IIntCompanyPreferences)CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences();

            if (!preferences.AutoLogForCheques)
                return;

            var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
            var newLog = contactLogService.GetNewItem(ds, employeePaymentEvent.CardId.Value);
            newLog.ContactDate = employeePaymentEvent.DateOccurred;
            string amount = employeePaymentEvent.Amount.Value.ToString("C");
            newLog.Notes = string.Format("Paid {0}; ID No. {1}", amount, employeePaymentEvent.EventId);
            contactLogService.InsertItem(ds, newLog, true);
        }

        public bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToEntitlementPayrollCategory(session, entitlementPayrollCategoryId);
        }

        public bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToExpensePayrollCategory(session, expensePayrollCategoryId);
        }

        public bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToHourlyPayrollCategory(session, hourlyPayrollCategoryId);
        }

        public bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToSalaryPayrollCategory(session, salaryPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        public bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToTimeSheetEntry(session, timeSheetEntryId);
        }

        public bool HasReferenceToCategoryId(IDataSession session, int categoryId)
        {
            return EmployeePaymentEventRepository.HasReferenceToCategoryId((IUnitOfWork)session, categoryId);
        }

        /// <summary>
        /// Changes one line's paid flag, then recomputes both financial flags, because a paid
        /// liability makes the event neither editable nor deletable, and saves it. Single throws if
        /// no line, or more than one line, has eventLineId.
        /// </summary>
        public void UpdateLiabilityPaid(IDataSession uow, int eventId, int eventLineId, bool isLiabilityPaid)
        {
            ISAPIEmployeePaymentEvent employeePaymentEvent = EmployeePaymentEventRepository.GetItemById((IUnitOfWork)uow, eventId);

            UpdateLiabilityPaidOnLine(employeePaymentEvent.Lines.Single(l => l.Id == eventLineId), isLiabilityPaid);

			SetFinanciallyEditableAndDeletableFlags(uow, employeePaymentEvent);

			EmployeePaymentEventRepository.Update((IUnitOfWork)uow, employeePaymentEvent);
        }

        /// <summary>
        /// The first matching line type wins. A line of any other type, such as a wage line, is
        /// left unchanged.
        /// </summary>
        private static void UpdateLiabilityPaidOnLine(IEmployeePaymentEventLineBase line, bool isLiabilityPaid)
        {
            if (line is ISAPIEmployeePaymentEventTaxLine)
            {
                ((ISAPIEmployeePaymentEventTaxLine)line).IsLiabilityPaid = isLiabilityPaid;
            }
            else if (line is ISAPIEmployeePaymentEventDeductionLine)
            {
                ((ISAPIEmployeePaymentEventDeductionLine)line).IsLiabilityPaid = isLiabilityPaid;
            }
            else if (line is ISAPIEmployeePaymentEventSuperannuationDeductionAfterTaxLine)
            {
                ((ISAPIEmployeePaymentEventSuperannuationDeductionAfterTaxLine)line).IsLiabilityPaid = isLiabilityPaid;
            }
            else if (line is ISAPIEmployeePaymentEventSuperannuationDeductionBeforeTaxLine)
            {
                ((ISAPIEmployeePaymentEventSuperannuationDeductionBeforeTaxLine)line).IsLiabilityPaid = isLiabilityPaid;
            }
            else if (line is ISAPIEmployeePaymentEventSuperannuationExpenseLine)
            {
                ((ISAPIEmployeePaymentEventSuperannuationExpenseLine)line).IsLiabilityPaid = isLiabilityPaid;
            }
            else if (line is ISAPIEmployeePaymentEventExpenseLine)
            {
                ((ISAPIEmployeePaymentEventExpenseLine) line).IsLiabilityPaid = isLiabilityPaid;
            }
        }

        /// <summary>
        /// Passes null for isIncludedInBankDeposit, which lets the base rule use its own handling
        /// for that argument.
        /// </summary>
        private void SetFinanciallyEditableAndDeletableFlags(IDataSession ds, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            employeePaymentEvent.IsFinanciallyEditable = EstablishIsFinanciallyEditable(ds, employeePaymentEvent, null);
            employeePaymentEvent.IsFinanciallyDeletable = EstablishIsFinanciallyDeletable(ds, employeePaymentEvent);
		}

        /// <summary>
        /// The preview uses the same builder as posting and returns exactly one transaction.
        /// </summary>
        protected override IEnumerable<IJournalTransaction> PreviewJournal(IEmployeePaymentEvent employeePaymentEvent)
        {
            var journalTransactions = new List<IJournalTransaction>();

            journalTransactions.Add(CreateJournalTransaction(employeePaymentEvent));

            return journalTransactions;
        }

        /// <summary>
        /// Uses GetNextFormattedValue in a short-lived unit of work (argument true), while the
        /// insert paths use IncrementAndReturnFormattedValue.
        /// </summary>
        public string GetNextEventId(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile)
                    .GetNextFormattedValue(uow, accountId);
            }
        }

        public string GetNextReversalEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.EmployeeReversal);
        }

        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                    .GetNextFormattedValue(uow, eventType);
            }
        }

        /// <summary>
        /// Updated the employee event id if set as null.
        /// </summary>
        /// <param name="ds">
        /// The data source.
        /// </param>
        /// <param name="item">
        /// The employee payment event.
        /// </param>
        private void UpdateEventIdIfNull(IDataSession ds, IEmployeePaymentEvent item, IEnumerable<IEmployeePaymentEvent> items)
        {
            // Fills an empty EventId. Reversals take the EmployeeReversal sequence. Other events
            // with an account take the account's sequence, and events with neither keep an empty
            // id. When the WarnDuplicateCheque preference is on, the account number is advanced
            // until no other item in this batch and no stored event (other than this item's Id) on
            // the same account uses it. Example: "101" is taken in the batch, so "102" is tried
            // next.
            var sequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (item.ReversedEmployeePaymentEventId.HasValue)
            {
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.EmployeeReversal);
                }
            }
            else
            {
                var accountIdentifierSequenceService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                
                if (string.IsNullOrEmpty(item.EventId))
                {
                    if (item.AccountId != null)
                    {
                        string eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, (int)item.AccountId);
                        // An empty result from the sequence leaves EventId empty, and the
                        // duplicate loop is not entered.
                        if (eventId != String.Empty)
                        {
                            if (((IIntCompanyPreferences)CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences()).WarnDuplicateCheque)
                            {
                                while (EventIdHasReferencedInList(items, eventId, (int) item.AccountId) ||
                                       EmployeePaymentEventRepository.HasReferenceToChequeNumber((IUnitOfWork)ds, eventId, item.Id, (int) item.AccountId))
                                {
                                    eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, (int)item.AccountId);
                                }
                            }

                            item.EventId = eventId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the id text exactly, and only against items on the same account. The current
        /// item still has an empty id, so it never matches itself.
        /// </summary>
        private bool EventIdHasReferencedInList(IEnumerable<IEmployeePaymentEvent> items, string eventId, int accountId)
        {
            return items.Any(e => e.EventId == eventId && e.AccountId == accountId);
        }

        #region Constant and readonly fields.
        /// <summary>
        /// Property names are taken from lambda expressions so that they follow renames.
        /// PerformUpdateValidation passes delivery method, cheque printed and memo as properties to
        /// avoid verifying.
        /// </summary>
        private static readonly string EmpPayEventDeliveryMethodPropName =
           ObjectDescriber.GetName<IEmployeePaymentEvent, DocumentAction>(
               b => b.DeliveryIntention);

        private static readonly string EmpPayEventChequeAlreadyPrintedPropName =
            ObjectDescriber.GetName<IEmployeePaymentEvent, bool>(
                b => b.ChequeAlreadyPrinted);

        private static readonly string EmpPayEventMemoPropName =
            ObjectDescriber.GetName<IEmployeePaymentEvent, string>(
                b => b.Memo);

        /// <summary>
        /// Amount and allocated amount are the calculable property names that
        /// PerformUpdateValidation passes with the other list.
        /// </summary>
        private static readonly string EmpPayEventAmountPropName =
            ObjectDescriber.GetName<IEmployeePaymentEvent, IAmount>(
                b => b.Amount);

        private static readonly string EmpPayEventAllocatedAmountPropName =
            ObjectDescriber.GetName<IEmployeePaymentEvent, IAmount>(
                b => b.AllocatedAmount);


        #endregion

    }
}
