/*
 * Builds the journal transaction for a purchase event, reports whether purchases reference jobs,
 * shipping methods, cards, categories or accounts, and clears job and category references.
 * CreateJournalTransaction takes one of three paths. Events with too little information are closed
 * and get no journal. Non-historical events go to the base builder, with item lines first turned
 * into financial lines flagged by whether the item is inventoried. Historical events get journal
 * lines built by hand from their one historical line. Repository properties fetch a repository
 * from the company file's factory on every access, while the preferences service is created once
 * and cached; the removal methods load matching events into a list, change them, and save each one
 * without validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Internal service for inserting, retrieving, checking, updating and deleting
    /// <see cref="IPurchaseEvent" /> items.
    /// </summary>
    public partial class PurchaseEventService : InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>,
        ISAPIPurchaseEventService
    {
        #region Public Functions

        protected override ISAPIJournalTransaction CreateJournalTransaction(IPurchaseEvent purchaseEvent)
        {
            // An event that fails IsTooLittleInformation is marked closed on its own occurrence
            // date and returns null, so no journal is posted for it.
            if (IsTooLittleInformation(purchaseEvent))
            {
                purchaseEvent.DateClosed = purchaseEvent.DateOccurred;
                return null;
            }

            // Non-historical events are posted from their detail lines; only historical events
            // fall through to the hand-built four-line layout below.
            if (!purchaseEvent.IsHistorical)
            {
                // A single item line is enough to send the whole event through the item-based
                // builder, which also handles the non-item lines.
                if (purchaseEvent.Lines.OfType<IPurchaseEventItemLine>().Any())
                {
                    return GetItemBasedJournalTransaction(purchaseEvent);
                }

                // Drops only freight lines whose amount is zero. For example, a freight line of 0
                // is removed, a freight line of 5 is kept, and a zero-amount non-freight line is
                // kept.
                var lines = purchaseEvent.Lines.OfType<IFinanceLine>()
                    .Where(x => x.Amount.Value != 0 || !(x is IPurchaseEventFreightLine));

                return CreateJournalTransaction(purchaseEvent, SourceJournalType.Purchase, 
                    lines.OfType<IFinanceLine>(), true);
            }

            // Create the journal transaction
            var journalTransaction = CreateNewJournalTransaction(purchaseEvent, SourceJournalType.Purchase);
            // Links the journal to the purchase through its event id and copies the memo as its
            // description.
            journalTransaction.EventIdentifier = purchaseEvent.EventId;
            journalTransaction.Description = purchaseEvent.Memo;
            // The side of every line follows the sign of amount plus tax. Amount 100 and tax 10
            // give 110, so the account line is a debit and the balancing lines are credits. Amount
            // -50 and tax -5 flip all sides, and a total of exactly zero also counts as not
            // positive.
            var isPositive = purchaseEvent.Amount.Value + purchaseEvent.EffectiveTaxAmount.Value > 0;

            // First line = Account (Credit/Debit)
            journalTransaction.JournalLines.Add(CreateNewJournalLine(
                accountId: purchaseEvent.AccountId,
                jobId: null, //must be empty for the first account; instead, we add a second line below.
                memo: "",
                amount: purchaseEvent.Amount.Value,
                amountForeign: purchaseEvent.AmountForeign.GetValueOrDefault(),
                isDebit: isPositive,
                unitCost: null));

            // Get the only historical line
            var line = purchaseEvent.Lines.OfType<IPurchaseEventHistoricalLine>().Single();
            // The line above uses Single(), which throws unless the event has exactly one
            // historical line. The tax amount goes on the same side as the account line.
            if (line.TaxTransaction != null)
            {
                // Second line = TaxCode (Debit/Credit) 
                journalTransaction.JournalLines.Add(CreateNewJournalLine(
                    accountId: purchaseEvent.AccountId,
                    jobId: null,
                    memo: "",
                    amount: line.TaxTransaction.EffectiveTaxAmount.Value,
                    amountForeign: line.TaxTransaction.EffectiveTaxAmountForeign,
                    isDebit: isPositive,
                    unitCost: null));
            }
            // Third line = Jobs (Debit/Credit)
            if (line.JobId.HasValue && line.JobId.Value != 0)
            {
                // With a job, the balancing side is split into the historical line's own amount
                // and, below, its tax. For example, with amount 100 and tax 10 the lines are debit
                // 100, debit 10, credit 100 with the job, and credit 10.
                journalTransaction.JournalLines.Add(CreateNewJournalLine(
                   accountId: purchaseEvent.AccountId,
                   jobId: line.JobId,
                   memo: "",
                   amount: line.Amount.Value,
                   amountForeign: line.AmountForeign.GetValueOrDefault(),
                   isDebit: !isPositive,
                   unitCost: null));
                // Fourth line = TaxCodes (Debit/Credit) 
                if (line.TaxTransaction != null)
                {
                    // Mirrors the tax line added above on the opposite side, so the job-based
                    // split still balances.
                    journalTransaction.JournalLines.Add(CreateNewJournalLine(
                        accountId: purchaseEvent.AccountId,
                        jobId: null,
                        memo: "",
                        amount: line.TaxTransaction.EffectiveTaxAmount.Value,
                        amountForeign: line.TaxTransaction.EffectiveTaxAmountForeign,
                        isDebit: !isPositive,
                        unitCost: null));
                }
            }
            else
            {
                // Third line = Account (Debit/Credit) 
                journalTransaction.JournalLines.Add(CreateNewJournalLine(
                    accountId: purchaseEvent.AccountId,
                    jobId: null,
                    memo: "",
                    amount: purchaseEvent.Amount.Value + purchaseEvent.EffectiveTaxAmount.Value,
                    amountForeign: purchaseEvent.AmountForeign.GetValueOrDefault() + purchaseEvent.EffectiveTaxAmountForeign,
                    isDebit: !isPositive,
                    unitCost: null));
            }
            // Every hand-built line posts to the event's own AccountId; only the job line carries
            // a job.
            return journalTransaction;
        }

        /// <summary>
        /// Turns item lines into PurchaseEventItemFinancialLine objects, so the shared builder can
        /// tell inventoried items from others, then merges them with the remaining finance lines.
        /// </summary>
        private ISAPIJournalTransaction GetItemBasedJournalTransaction(IPurchaseEvent purchaseEvent)
        {
            // Uses the same rule as the non-item path: zero-amount freight lines are dropped, and
            // all other non-item finance lines are kept.
            var nonItemLines = purchaseEvent.Lines.OfType<IFinanceLine>()
                .Where(x => !(x is IPurchaseEventItemLine))
                .Where(x => x.Amount.Value != 0 || !(x is IPurchaseEventFreightLine));
            var itemLines = purchaseEvent.Lines.OfType<IPurchaseEventItemLine>();

            // The read-only session is opened only for the inventoried-item lookup and is disposed
            // when the journal has been returned.
            using (var readOnlyDataSession = CompanyFile.GetSummaryDataSession(true))
            {
                // Item lines without an ItemId are looked up as id 0.
                var inventoriedIds = ItemRepository.GetOnlyInventoriedItemIds(readOnlyDataSession, itemLines.Select(x => x.ItemId.GetValueOrDefault()));

                // Each projected line keeps the item line's amount, account, job, tax transaction
                // and foreign amount; IsInvetoried is true only when the item's id came back from
                // the inventoried-id lookup.
                var itemFinancials = itemLines.Select(x => new PurchaseEventItemFinancialLine(x.Amount.Value)
                {
                    AccountId = x.AccountId,
                    Description = x.Description,
                    IsInvetoried = inventoriedIds.Contains(x.ItemId.GetValueOrDefault()),
                    JobId = x.JobId,
                    TaxTransaction = x.TaxTransaction,
                    AmountForeign = x.AmountForeign
                });

                // Union also removes duplicates, using each line's equality, while joining
                // non-item lines with the projected item lines.
                var lineslist = nonItemLines.Union(itemFinancials.OfType<IFinanceLine>());

                return CreateJournalTransaction(purchaseEvent, SourceJournalType.Purchase, lineslist, true);
            }
        }

        /// <summary>
        /// Each repository property asks the factory again on every access and casts the result to
        /// the specific repository interface it needs.
        /// </summary>
        private IPurchaseEventRepository PurchaseEventRepository
        {
            get { return (IPurchaseEventRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>(); }
        }

        private IReceiveItemEventRepository ReceiveItemEventRepository
        {
            get { return (IReceiveItemEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>(); }
        }

        private ITaxCodeRepository TaxCodeRepository
        {
            get { return (ITaxCodeRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITaxCode>(); }
        }

        private ILocationRepository LocationRepository
        {
            get { return (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>(); }
        }

        private IItemRepository ItemRepository
        {
            get { return (IItemRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>(); }
        }

        private ICompanyPreferencesService CompanyPreferencesService
        {
            get
            {
                // Created on first use and stored in _companyPreferencesService, so later calls
                // reuse the same service.
                return _companyPreferencesService ??
                       (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile));
            }
        }

        /// <summary>
        /// Updates contact log when purchases are saved if auto log setting is checked on.
        /// </summary>
        /// <param name="ds">The DataSession to use to save the record.</param>
        /// <param name="accountingEvent">The accounting voucher to base the new record on.</param>
        protected override void UpdateCardInformation(IDataSession ds, IPurchaseEvent accountingEvent)
        {
            // The preference is read again on every save, so a change to the setting applies to
            // the next purchase saved.
            var isAutoLogForPurchases = ((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).AutoLogForPurchases;

            if (isAutoLogForPurchases)
            {
                // A purchase with no card gets no contact log entry, even when auto-logging is on.
                if (accountingEvent.CardId.HasValue)
                {
                    var service = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
                    var contactLog = service.GetNewItem(ds, accountingEvent.CardId.Value);
                    contactLog.ContactDate = accountingEvent.DateOccurred;

                    // The "C" format uses the current culture's currency symbol and decimals.
                    // Amount 100 and tax 10 give a note such as "Purchase No. 42 for $110.00" in a
                    // dollar culture.
                    var totalAmountWithCurrencyFormat = (accountingEvent.Amount.Value + accountingEvent.EffectiveTaxAmount.Value).ToString("C");

                    contactLog.Notes = String.Format("Purchase No. {0} for {1}", accountingEvent.EventId, totalAmountWithCurrencyFormat);
                    service.InsertItem(ds, contactLog, true);
                }
            }
        }

        /// <summary>
        /// Use the references to a job to determine if it is used
        /// </summary>
        /// <param name="ds"> The DataSession to use to locate the record. </param>
        /// <param name="jobId"> The job Id we want to check </param>
        /// <returns> Returns true if it is used</returns>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            // Counts purchases that reference the job; any count above zero means the job is in
            // use.
            return PurchaseEventRepository.GetPurchasesByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        /// <summary>
        /// Builds a purchase query with a shipping-method criterion and reports whether any
        /// purchase matches.
        /// </summary>
        public bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new PurchaseEventQuery();
            query.Add(new PurchaseShippingMethodIdCriterion(shippingMethodId));

            // Casts the base Repository to the purchase repository so it can run the
            // purchase-specific query.
            return ((IPurchaseEventRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasEventsReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new PurchaseEventQuery();
            query.Add(new PurchaseCardIdCriterion(cardId));

            return ((IPurchaseEventRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Clears a job from every purchase that references it and saves each purchase again
        /// without validation.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            //We need a list because we could be updating the query results, and then you can't use a NestableReader
            var eventsReferenceJobId = PurchaseEventRepository.GetPurchasesByJobId((IUnitOfWork)ds, jobId).ToListWithCheck();

            // Both finance lines and historical lines are cleared for each purchase before it is
            // saved.
            foreach (var eventReferenceJobId in eventsReferenceJobId)
            {
                foreach (var lineElement in eventReferenceJobId.Lines.OfType<IFinanceLine>().Where(line => line.JobId == jobId))
                {
                    lineElement.JobId = null; //This will reset the historical line since they share this reference
                }

                foreach (var lineElement in eventReferenceJobId.Lines.OfType<IPurchaseEventHistoricalLine>().Where(line => line.JobId == jobId))
                {
                    lineElement.JobId = null; //This is required to update the journal when the job reference is removed.
                }

                // Saving without validation lets purchases that fail other checks still lose the
                // job reference.
                UpdateItemWithNoValidation(ds, eventReferenceJobId);
            }
        }

        /// <summary>
        /// Same query shape as the category lookup below, but it only counts the matches.
        /// </summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseEventQuery();
            query.Add(new PurchaseCategoryIdCriterion(categoryId));

            return ((IPurchaseEventRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Returns the repository's sequence unchanged; callers that modify the results must turn
        /// it into a list first.
        /// </summary>
        private IEnumerable<ISAPIPurchaseEvent> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseEventQuery();
            query.Add(new PurchaseCategoryIdCriterion(categoryId));

            return ((IPurchaseEventRepository)Repository).GetItems((IUnitOfWork)ds, query);
        }

        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            // The matching events are copied into a list before any update, so the loop does not
            // read query results while they are being changed.
            var events = GetEventsReferenceByCategoryId(ds, categoryId).ToListWithCheck();

            foreach (var item in events)
            {
                // Only the category is cleared; each event is then saved without validation.
                item.CategoryId = null;
                UpdateItemWithNoValidation(ds, item);
            }
        }

        /// <summary>
        /// Hands back the repository's purchases for the tax code directly as business events.
        /// </summary>
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return PurchaseEventRepository.GetPurchasesByTaxCodeId((IUnitOfWork)ds, taxCodeId);
        }

        /// <summary>
        /// Asks the purchase order service to drop its bill references to this purchase by id,
        /// leaving the orders themselves in place; nothing is done when no service is created.
        /// </summary>
        private void RemovePurchaseEventReference(IDataSession ds, IBusinessObject itemToDelete)
        {
            var service = base.Application.CreateService<ISAPIPurchaseOrderService>(CompanyFile);

            //when deleting a purchaseEvent, related purchaseOrder should not be deleted
            if (service != null)
                service.DeleteBillReferences(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Use the references to a account to determine if it is used.
        /// </summary>
        /// <param name="ds">The DataSession to use to locate the record.</param>
        /// <param name="accountId">The account Id to check.</param>
        /// <returns>Returns true if it is used.</returns>
        public bool HasEventsReferenceAccountId(IDataSession ds, int accountId)
        {
            // Uses HasAnyItems instead of a count, which answers the same yes or no question for
            // an account.
            var query = new PurchaseEventQuery();
            query.Add(new PurchaseAccountIdCriterion(accountId));

            return ((IPurchaseEventRepository)Repository).HasAnyItems((IUnitOfWork)ds, query);
        }

        #endregion
    }
}
