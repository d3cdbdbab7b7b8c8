using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Core.Validation;
using VALNEVIK.Huxley.DataAccessLayer.Repositories;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	[RegisterProfiledType(typeof(IBuildItemEventService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IIntBuildItemEventService))]
	public class BuildItemEventService : InventoryEventManagementServiceBase<IBuildItemEvent, ISAPIBuildItemEvent, IBuildItemEventLine>, ISAPIBuildItemEventService
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BuildItemEventService"/> class.
		/// </summary>
		/// <param name="companyFile">The company file.</param>
		public BuildItemEventService(ICompanyFile companyFile)
			: base(companyFile)
		{
			var lifeCycleVisitor = new BuildItemEventLifeCycleVisitor(companyFile);
			LifeCycleVisitorList.RegisterVisitorToService(lifeCycleVisitor, this);
		}

		/// <summary>
		/// Determines whether has another event references the specified job id.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="jobId">The job id.</param>
		/// <returns>
		///   <c>true</c> if another event has reference to the specified job id; otherwise, <c>false</c>.
		/// </returns>
		public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
		{
			var count = BuildItemEventRepository.GetEventByJobIdCount((IUnitOfWork)ds, jobId);
			return count > 0;
		}

		/// <summary>
		/// Removes any event that references this job.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="jobId">The job id.</param>
		public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
		{
			var events = BuildItemEventRepository.GetEventByJobId((IUnitOfWork)ds, jobId);
			foreach (var evt in events)
			{
				// Remove JobId from each line in this event which having the same JobId.
				foreach (var line in evt.Lines)
				{
					// Only lines that point at this job are cleared; other jobs on the same event
					// are left alone.
					if (line.JobId == jobId)
					{
						line.JobId = null;
					}
				}

				// Validation is skipped, so clearing the reference succeeds even if the event
				// would now fail other rules.
				UpdateItemWithNoValidation(ds, evt);
			}
		}

		/// <summary>
		/// Determines whether has another event references the specified category id.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="categoryId">The category id.</param>
		/// <returns>
		///   <c>true</c> if another event has reference to the specified category id; otherwise, <c>false</c>.
		/// </returns>
		public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
			var query = new BuildItemEventQuery();
			query.Add(new BuildItemCategoryIdCriterion(categoryId));

			int count = BuildItemEventRepository.GetItemCount((IUnitOfWork)ds, query);
			return count > 0;
		}

		/// <summary>
		/// Removes any event that references this category.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="categoryId">The category id.</param>
		public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
		{
			var events = GetEventsReferenceCategoryId(ds, categoryId);

			foreach (var evt in events)
			{
				evt.CategoryId = null;
				UpdateItemWithNoValidation(ds, evt);
			}
		}

		/// <summary>
		/// Gets the event by taxCodeId.
		/// </summary>
		public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
		{
			return null;
		}

		/// <summary>
		/// Determines whether the specified event is financially editable.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
		public override bool IsFinanciallyEditable(IBuildItemEvent evt)
		{
			return ((ISAPIBuildItemEvent)evt).IsFinanciallyEditable;
		}

		/// <summary>
		/// Determines whether the specified event is financially deletable.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
		public override bool IsFinanciallyDeletable(IBuildItemEvent evt)
		{
			return ((ISAPIBuildItemEvent)evt).IsFinanciallyDeletable;
		}

		/// <summary>
		/// Creates the journal transaction.
		/// </summary>
		/// <param name="accountingEvent">The accounting event.</param>
		/// <returns></returns>
		protected override ISAPIJournalTransaction CreateJournalTransaction(IBuildItemEvent accountingEvent)
		{
			// A single summary session is shared by every item lookup made while the lines are
			// built.
			using (var ds = CompanyFile.GetSummaryDataSession(false))
			{
				var journalTransaction = (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(SourceJournalType.Inventory,
					accountingEvent.DateOccurred);
				journalTransaction.Description = accountingEvent.Memo;
				journalTransaction.EventIdentifier = accountingEvent.EventId;
				journalTransaction.Is13Period = accountingEvent.DateOccurredIs13Period;

				foreach (var line in accountingEvent.Lines)
				{
					CreateAssetJournalLine(journalTransaction, line, ds);
				}

				return journalTransaction;
			}
		}
		/// <summary>
		/// Creates an asset journal line.
		/// </summary>
		/// <param name="journalTransaction">The journal transaction.</param>
		/// <param name="line">The line.</param>
		/// <param name="ds">The ds.</param>
		protected void CreateAssetJournalLine(ISAPIJournalTransaction journalTransaction, IBuildItemEventLine line,
			IUnitOfWork ds)
		{
			// ItemId and Amount are read with .Value, so every line posted here must have both
			// set.
			var item = ((ISAPIItemService)CompanyFile.Application.CreateService<IItemService>(CompanyFile)).GetItemById(ds,
				line.ItemId.Value);
			var lineService = line as IFinanceLine;
			var lineAmount = line.Amount.Value;

			// The journal line takes a magnitude, so the sign is removed here and carried by the
			// credit flag instead.
			if (line.Amount.Value < decimal.Zero)
			{
				lineAmount = line.Amount.Value*decimal.MinusOne;
			}

			// Debit or credit is decided by direction. A negative unit count (stock taken out)
			// credits the asset account. With zero units, a negative amount decides. The amount
			// passed is always non-negative.
			IJournalLine journalLine = JournalServiceInstance.GetNewJournalLine(item.AssetAccountId.Value, lineAmount, decimal.Zero,
				line.UnitCount < decimal.Zero || (line.UnitCount== decimal.Zero && line.Amount.Value < decimal.Zero), lineService.JobId,
				lineService.Description);

			JournalServiceInstance.AddLineIntoTransaction(journalTransaction, journalLine);
		}

		/// <summary>
		/// Gets the events reference category id.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="categoryId">The category id.</param>
		/// <returns></returns>
		private IEnumerable<ISAPIBuildItemEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
            var query = new BuildItemEventQuery();
			query.Add(new BuildItemCategoryIdCriterion(categoryId));

			return BuildItemEventRepository.GetItems((IUnitOfWork)ds, query);
		}

		/// <summary>
		/// Gets the new line.
		/// </summary>
		/// <returns></returns>
		[RequiredFeature(ProductFeature.InventoryManagement)]
		public IBuildItemEventLine GetNewLine()
		{
			this.Authorize();
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				return GetNewLine(ds);
			}
		}

		/// <summary>
		/// Gets the new line.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <returns></returns>
		[RequiredFeature(ProductFeature.InventoryManagement)]
		public ISAPIBuildItemEventLine GetNewLine(IDataSession ds)
		{
			this.Authorize();
			ISAPIBuildItemEventLine returnValue = BuildItemEventRepository.GetNewLine();
			SetLocationOnLine(ds, returnValue);
			return returnValue;
		}

		/// <summary>
		/// Gets the build item event repository.
		/// </summary>
		/// <value>The build item event repository.</value>
		private IBuildItemEventRepository BuildItemEventRepository
		{
			get { return (IBuildItemEventRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIBuildItemEvent>(); }
		}

		/// <summary>
		/// Called when [delete event].
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="eventToDelete">The event to delete.</param>
		protected override void OnDeleteEvent(IDataSession ds, IBuildItemEvent eventToDelete)
		{
			base.OnDeleteEvent(ds, eventToDelete);
			// Reversal events that point back to this event have that reference cleared, after the
			// base deletion steps run.
			RemoveReversalReferenceToEvent(ds, eventToDelete);
		}

		/// <summary>
		/// Removes reference to this event for reversal events.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="eventToDelete">The event to delete.</param>
		private void RemoveReversalReferenceToEvent(IDataSession ds, IBuildItemEvent eventToDelete)
		{
			BuildItemEventRepository.RemoveReversalReferenceToEvent((IUnitOfWork)ds, eventToDelete.Id);
		}

		/// <summary>
		/// Performs the delete validation.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="itemToDelete">The item to delete.</param>
		/// <returns></returns>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IBuildItemEvent itemToDelete)
		{
			var validations = new List<IValidationResult>();
			var item = (ISAPIBuildItemEvent)itemToDelete;
			validations.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

			// Check inventory pool for existence of item in line.
			var ipRepo = (IInventoryPoolRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
			var lRepo = (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

			bool allowNegative = ((IIntCompanyPreferences)this.CompanyFile.Application.CreateService<ICompanyPreferencesService>(this.CompanyFile).GetPreferences()).AllowNegativeInventory;
			// Lines without an item are skipped, and lines for the same item are summed first, so
			// an item that appears twice is checked once against its combined effect.
			var linesGroupedByItemId = item.Lines.Where(l => l.ItemId.HasValue).GroupBy(g => g.ItemId, (newKey, lines) => new { Key = newKey, SumUnitCounts = lines.Sum(l => l.UnitCount), SumAmounts = lines.Sum(l => l.Amount.Value) });

			var unitOfWork = (IUnitOfWork)ds;
			// This count only picks the wording of the validation message, single or multiple
			// locations.
			bool hasMultipleLocations = lRepo.ItemCount(unitOfWork) > 1;

			foreach (var line in linesGroupedByItemId)
			{
				var itemId = line.Key.Value;
				// The sums from this event's lines are subtracted from the item's current on-hand
				// quantity and value, giving what would remain once this event is deleted.
				// Example: 10 on hand and 4 units built here leaves 6.
				var itemOnHand = ipRepo.GetQuantityOnHandByItem(unitOfWork, itemId) - (double)line.SumUnitCounts;
				var currentValue = ipRepo.GetCurrentValueByItemId(unitOfWork, itemId) - line.SumAmounts;

				// Each result is attached to the first line for the item, even when several lines
				// were summed.
				var buildItemEventLine = item.Lines.FirstOrDefault(x => x.ItemId == itemId);

				// perform inventory validation
				if (allowNegative == false)
				{
					if (itemOnHand < 0)
					{
						if (hasMultipleLocations)
							validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.InventoryItemOnHandNegativeMultipleLocationQuantity });
						else
							validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.InventoryItemOnHandNegativeQuantity });
					}

					if (currentValue < 0)
					{
						validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.InventoryItemCurrentValueNegativeQuantity });
					}
				}
				else
				{
					// Even when negative inventory is allowed, deleting the event may not push
					// quantity below zero; this result is explicitly marked as an error.
					if (itemOnHand < 0)
					{
						if (hasMultipleLocations)
							validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.ItemCannotbeDeletedInventoryWillBeNegativeMultipleLocations, Severity = Severity.Error });
						else
							validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.ItemCannotbeDeletedInventoryWillBeNegative, Severity = Severity.Error });
					}

					// Stock left on hand with a negative total value is reported.
					if (itemOnHand > 0 && currentValue < 0)
					{
						validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.ItemCannotbeDeletedInventoryValueWillBeNegative });
					}

					// Negative stock still carrying a positive value is reported as a wrong value.
					if (itemOnHand < 0 && currentValue > 0)
					{
						validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.ItemCannotbeDeletedInventoryWillBeWrongValue });
					}
				}

				// This check applies whatever the preference: no units left but value remaining
				// would leave value with no stock.
				if (itemOnHand == 0 && currentValue != 0)
				{
					validations.Add(new ValidationResult() { BusinessObject = buildItemEventLine, Code = ValidationCodes.ItemCannotbeDeletedInventoryValueWillBeInconsistent });
				}
			}

			return validations;
		}

		/// <summary>
		/// Gets the reversal.
		/// </summary>
		/// <param name="originalEvent">The original event.</param>
		/// <returns></returns>
		public override IBuildItemEvent GetReversal(IBuildItemEvent originalEvent)
		{
			var reversal = (ISAPIBuildItemEvent) base.GetReversal(originalEvent);
			// The reversal records which event it reverses; this is the link cleared when the
			// original is deleted.
			reversal.ReversedBuildItemEventId = originalEvent.Id;
			reversal.IsDeposited = false;
			return reversal;
		}

		private ICashReceiptEventRepository CashReceiptEventRepository
		{
			get { return (ICashReceiptEventRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
		}

		/// <summary>
		/// Establishes the is financially editable.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
		public override bool EstablishIsFinanciallyEditable(IDataSession ds, IBuildItemEvent evt, bool? isIncludedInBankDeposit)
		{
			// When the caller supplies the deposit flag, no repository lookup is done. A supplied
			// true or a repository hit makes the event non-editable.
			if (isIncludedInBankDeposit.HasValue)
			{
				if (isIncludedInBankDeposit.Value) { return false; }
			}
			else if (this.CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIBuildItemEvent)evt)) { return false; }

			return true;
		}

		/// <summary>
		/// Establishes the is financially deletable.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
		public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IBuildItemEvent evt)
		{
			// A new event cannot be in a bank deposit yet, so the lookup is skipped.
			if (!evt.IsNew)
			{
				if (this.CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIBuildItemEvent)evt)) { return false; }
			}

			return true;
		}

		/// <summary>
		/// Sets the location on line.
		/// </summary>
		/// <param name="ds">The ds.</param>
		/// <param name="line">The line.</param>
		protected void SetLocationOnLine(IDataSession ds, IBuildItemEventLine line)
		{
			var locationRepository = (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();
			// With more than one location the user must choose one, so a default is only filled in
			// when at most one location exists.
			if (locationRepository.ItemCount((IUnitOfWork)ds) > 1) return;

			// A location that is already set is never overwritten.
			if (line.LocationId == null)
			{
				var locationService = CompanyFile.Application.CreateService<ISAPILocationService>(CompanyFile);
				line.LocationId = locationService.GetDefaultLocationId(ds);
			}
		}

		/// <summary>
		/// Gets the next event id.
		/// </summary>
		/// <returns></returns>
		public string GetNextEventId()
		{
			// This only previews the next formatted number; the sequence is not incremented, so
			// two callers can see the same value.
			using (var ds = this.CompanyFile.GetSummaryDataSession(true))
			{
				var disIdSeqService =
					this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile);
				return disIdSeqService.GetNextFormattedValue(ds, IdentifierSequenceEventType.BuildItem);
			}
		}

		private void GetNextEventId(IDataSession ds, IBuildItemEvent item)
		{
			var disIdSeqService =
					this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile);

			// A number is taken from the sequence only when the event has none, so a user-entered
			// or existing number is kept. Incrementing consumes a number, unlike the read-only
			// preview in GetNextEventId().
			if (string.IsNullOrEmpty(item.EventId))
			{
				// eventID is not forced to be editable
				((IBusinessDocument)item).EventId = disIdSeqService.IncrementAndReturnFormattedValue(ds,
													IdentifierSequenceEventType.BuildItem);
			}
		}

		/// <summary>
		/// On before update validation of Event item.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item">Event object</param>
		protected override void OnBeforeUpdateValidation(IDataSession ds, IBuildItemEvent item)
		{
			// This runs before validation so that any rule about a required event id sees the
			// assigned number.
			GetNextEventId(ds, item);
		}

		/// <summary>
		/// On before insert validation of Event item.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item">Event object</param>
		protected override void OnBeforeInsertValidation(IDataSession ds, IBuildItemEvent item)
		{
			GetNextEventId(ds, item);
		}
		   
		}
}
