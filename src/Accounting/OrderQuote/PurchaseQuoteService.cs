/*
 * Manages purchase quotes for a company file: it hands out new quote lines, assigns and tracks
 * quote event numbers through the identifier sequence service, and hooks the base service's
 * insert, update and delete steps. On insert and update it spreads rounding remainders across
 * financial lines, fills missing tax-inclusive unit prices and may write a contact log entry;
 * inserts also store the last purchase number in company settings and, for quotes made from a
 * template, save back to that template and reschedule its schedules. Tax on one line is set
 * through SetTax or SetTaxLocally, which build a LineData snapshot of the financial lines, get a
 * transaction from the tax service, then reapportion tax on every later line. Deletion first
 * clears quote references held by purchase events and purchase orders. The remaining public
 * members report whether quotes reference a job, category, account, card or shipping method, and
 * detach jobs and categories from quotes.
 */
using System;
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
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseQuote;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.OrderQuote
{
    /// <summary>
    /// The generic insert, update and delete flow comes from BusinessObjectService; this class
    /// changes it only through the protected On... overrides, so their order relative to the base
    /// calls matters.
    /// </summary>
    [RegisterProfiledType(typeof(IPurchaseQuoteService), ProductCode.Huxley)]
    [EndpointContract(typeof(IIntPurchaseQuoteService))]
    public class PurchaseQuoteService : BusinessObjectService<IPurchaseQuote, ISAPIPurchaseQuote>,
        ISAPIPurchaseQuoteService
    {
        /// <summary>
        /// The company file supplies every repository, service and data session used below.
        /// </summary>
        public PurchaseQuoteService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Resolved through the repository factory on each access rather than cached; the cast
        /// throws InvalidCastException if the factory returns a repository of another type.
        /// </summary>
        private IPurchaseQuoteRepository PurchaseQuoteRepository =>
            (IPurchaseQuoteRepository) this.CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuote>();

        /// <summary>
        /// Same pattern as PurchaseQuoteRepository: resolved per access and cast to the
        /// template-specific repository.
        /// </summary>
        private IPurchaseQuoteTemplateRepository PurchaseQuoteTemplateRepository =>
            (IPurchaseQuoteTemplateRepository) this.CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuoteTemplate>();

        public IPurchaseQuoteLine GetNewLine()
        {
            // Each line factory calls Authorize before touching the repository, so an unauthorised
            // caller never gets a line object.
            Authorize();
            return PurchaseQuoteRepository.GetNewLine();
        }

        public IPurchaseQuoteItemLine GetNewItemLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewItemLine();
        }

        public IPurchaseQuoteFinancialLine GetNewFinancialLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewFinancialLine();
        }

        public IPurchaseQuoteFreightLine GetNewFreightLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewFreightLine();
        }

        public IPurchaseQuoteMiscellaneousLine GetNewMiscellaneousLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewMiscellaneousLine();
        }

        public IPurchaseQuoteProfessionalLine GetNewProfessionalLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewProfessionalLine();
        }

        public IPurchaseQuoteSubTotalLine GetNewSubTotalLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewSubTotalLine();
        }

        public IPurchaseQuoteHeaderLine GetNewHeaderLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewHeaderLine();
        }

        public IPurchaseQuoteAdjustmentLine GetNewAdjustmentLine()
        {
            Authorize();
            return PurchaseQuoteRepository.GetNewAdjustmentLine();
        }

        /// <summary>
        /// Uses the PurchaseQuote event type; GetNextMiscEventId below differs only in using
        /// ManualBilling.
        /// </summary>
        public string GetNextEventId() => 
            this.GetSequenceNumber(IdentifierSequenceEventType.PurchaseQuote);

        public string GetNextMiscEventId() => 
            this.GetSequenceNumber(IdentifierSequenceEventType.ManualBilling);

        /// <summary>
        /// Opens its own summary session and disposes it once the formatted value is read, so it
        /// works without a caller-supplied session; the update and insert hooks use the caller's
        /// session instead.
        /// </summary>
        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (IUnitOfWork unitOfWork = CompanyFile.GetSummaryDataSession(true))
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(unitOfWork, eventType);
        }

        protected override void OnBeforeUpdateValidation(IDataSession ds, IPurchaseQuote item)
        {
            // The event type comes from the quote itself, so quotes of different types may draw on
            // different sequences.
            var eventType = item.GetIdentifierSequenceEventType();
            var identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            // An EventId that is already set is left as it is on update; only a null or empty id
            // gets a fresh number from the sequence.
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, eventType);
        }

        protected override void OnBeforeInsertValidation(IDataSession ds, IPurchaseQuote item)
        {
            var eventType = item.GetIdentifierSequenceEventType();
            var identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            // A blank id gets the next number from the sequence, and the early return keeps that
            // new number from being handed straight back to SetSequenceValue.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, eventType);
                return;
            }

            // A caller-supplied EventId is kept and passed to SetSequenceValue for this quote's
            // event type.
            identifierSequenceService.SetSequenceValue(ds, eventType, item.EventId);
        }

        /// <summary>
        /// Reset the sequence number to the delete event's id if the company is set to link quotes to PO's.
        /// </summary>
        protected override void OnAfterItemDelete(IDataSession ds, IPurchaseQuote itemThatWasDeleted)
        {
            // The base delete handling runs first, before the sequence is touched.
            base.OnAfterItemDelete(ds, itemThatWasDeleted);
            var eventType = itemThatWasDeleted.GetIdentifierSequenceEventType();
            // Runs only when the company preference LinkQuoteToPO is on; otherwise deleting a
            // quote leaves the sequence unchanged.
            if (((ISAPICompanyPreferences) CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences()).LinkQuoteToPO)
                CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).SetSequenceValueIfEqualsLastNumber(ds, eventType, itemThatWasDeleted.EventId);
        }

        /// <summary>
        /// The repository builds the new quote from the template; the quote is not saved here.
        /// </summary>
        public IPurchaseQuote CreateEventFromTemplate(ISAPIPurchaseQuoteTemplate template) => 
            this.PurchaseQuoteRepository.GetNewItem(template);

        /// <summary>
        /// The cast to ISAPIPurchaseQuote throws InvalidCastException if the quote does not
        /// implement that interface.
        /// </summary>
        public IPurchaseQuoteTemplate CreateTemplateFromEvent(IPurchaseQuote actualEvent) => 
            this.PurchaseQuoteTemplateRepository.GetNewItem((ISAPIPurchaseQuote) actualEvent);

        protected override void OnUpdateItem(IDataSession ds, IPurchaseQuote item)
        {
            // Remainders are spread over the financial lines before base.OnUpdateItem, so the base
            // update already sees the adjusted line amounts.
            DistributeRemainderHelper.DistributeRemainders(
                item.Lines.OfType<PurchaseQuoteFinancialLine>().OfType<IAmountsLine>(), item);
            
            base.OnUpdateItem(ds, item);
            // Runs after the base update so that lines still missing a tax-inclusive unit amount
            // are filled from the amounts the base step left in place.
            SetNullInclusiveUnitAmounts(item);
            UpdateCardInformation(ds, item);
        }

        protected override void OnInsertItem(IDataSession ds, IPurchaseQuote item)
        {
            DistributeRemainderHelper.DistributeRemainders(
                item.Lines.OfType<PurchaseQuoteFinancialLine>().OfType<IAmountsLine>(), item);
            
            // Follows the same order as OnUpdateItem: remainders first, then the base insert, then
            // the inclusive unit amounts.
            base.OnInsertItem(ds, item);
            SetNullInclusiveUnitAmounts(item);

            // Update CompanySettings.
            var lastPurchInvoiceNumber = item.EventId;
            // Only a purely numeric EventId updates the settings. For example "00012" parses to 12
            // and is stored, while an id such as "PQ0012" fails TryParse and the settings stay
            // unchanged.
            if (int.TryParse(lastPurchInvoiceNumber, out var parsedValue))
            {
                var service = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);
                // The cast is needed because LastPurchInvoiceNumber is set through
                // IIntCompanySettings, and SetSettings writes the changed object back.
                var settings = (IIntCompanySettings) service.GetSettings();
                settings.LastPurchInvoiceNumber = parsedValue;
                service.SetSettings(settings);
            }

            UpdateCardInformation(ds, item);

            // If this transaction based on a recurring template, save 2 template
            if (item.SourceTemplateId.HasValue)
            {
                var templateService =
                    (ISAPIPurchaseQuoteTemplateService) this.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile);
                // Runs only for quotes whose SourceTemplateId has a value, within the same data
                // session as the insert.
                templateService.Save2Template(ds, (ISAPIPurchaseQuote) item);

                //Update recurring schedule
                var actionService =
                    (ISAPICreatePurchaseQuoteFromTemplateActionService) this.Application.CreateService<ICreatePurchaseQuoteFromTemplateActionService>(CompanyFile);
                // Every schedule tied to the source template is looked up and then rescheduled
                // from the quote's DateOccurred.
                var scheduleItemIds = actionService.GetSchedulesByTemplateId(ds, item.SourceTemplateId.Value);
                var scheduleService = (ISAPIPeriodicScheduleService) this.Application.CreateService<IPeriodicScheduleService>(CompanyFile);
                scheduleService.Reschedule(ds, scheduleItemIds, item.DateOccurred);
            }
        }

        /// <summary>
        /// Fills in the tax inclusive unit amounts (and their foreign currency counterparts if applicable)
        /// of the lines where they have not been set.
        /// </summary>
        /// <param name="purchaseQuote">The purchase quote in which to examine and modify all relevant lines.</param>
        private static void SetNullInclusiveUnitAmounts(IPurchaseQuote purchaseQuote)
        {
            // A quote counts as foreign whenever ForeignCurrencyId is set; only then are the
            // foreign inclusive amounts written.
            var foreignEvent = purchaseQuote.ForeignCurrencyId.HasValue;

            // A missing exchange rate is treated as 1, so conversions below leave values unchanged
            // rather than failing on null.
            var currencyExchangeRate = purchaseQuote.CurrencyExchangeRate ?? Decimal.One;

            // First pass: item lines, filled only where UnitAmountInclusive is null.
            foreach (var line in purchaseQuote.Lines.OfType<IPurchaseQuoteItemLine>())
            {
                if (line.UnitAmountInclusive == null)
                {
                    // Zero units or a 100% discount would divide by zero in the formula below, so
                    // those lines take the plain unit amount instead.
                    if ((line.TaxTransaction != null) && (line.UnitCount != decimal.Zero) && (line.PercentDiscount != 100))
                    {
                        // Unit price is rebuilt from the discounted total. For example Amount 90,
                        // tax 9, UnitCount 2 and PercentDiscount 10 give (90 + 9) / 2 / 0.9 = 55.
                        line.UnitAmountInclusive =(line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value) / line.UnitCount / (decimal.One - (line.PercentDiscount / 100));

                        if (foreignEvent)
                        {
                            // The foreign figure adds the line's local effective tax multiplied by
                            // the exchange rate to AmountForeign, then applies the same count and
                            // discount division.
                            line.UnitAmountInclusiveForeign =
                                (line.AmountForeign.GetValueOrDefault() + line.TaxTransaction.EffectiveTaxAmount.Value * currencyExchangeRate)
                                    / line.UnitCount / (1 - (line.PercentDiscount / 100));
                        }
                    }
                    else
                    {
                        // Without a tax transaction, or when the guard fails, the inclusive price
                        // is set equal to the exclusive UnitAmount.
                        line.UnitAmountInclusive = line.UnitAmount.Value;
                        if (foreignEvent)
                        {
                            line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                        }
                    }
                }
            }

            // Second pass over IPurchaseQuoteLine lines; unlike the first pass it also refills
            // amounts that are zero, and it works from nullable UnitCount and PercentDiscount.
            foreach (var line in purchaseQuote.Lines.OfType<IPurchaseQuoteLine>())
            {
                if (line.UnitAmountInclusive == null || line.UnitAmountInclusive == 0)
                {
                    if (line.TaxTransaction != null)
                    {
                        // The null, zero-count and 100% discount checks keep the division below
                        // from failing; lines that fail them drop to the fallback after this
                        // block.
                        if (line.UnitCount != null && line.UnitCount != 0 && line.PercentDiscount != 100)
                        {
                            if (foreignEvent)
                            {
                                // For foreign quotes the foreign figure is computed first and the
                                // local one derived from it: foreign 55 at rate 0.5 gives a local
                                // unit amount of 55 / 0.5 = 110, then rounded with
                                // RoundUnitAmount.
                                line.UnitAmountInclusiveForeign =
                                    ((line.AmountForeign.GetValueOrDefault() + line.TaxTransaction.EffectiveTaxAmountForeign) / line.UnitCount) /
                                    (1 - (line.PercentDiscount.GetValueOrDefault() / 100));
                                line.UnitAmountInclusive =
                                    RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                            }
                            else
                            {
                                line.UnitAmountInclusive =
                                    ((line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value) / line.UnitCount) /
                                    (1 - (line.PercentDiscount.GetValueOrDefault() / 100));
                            }

                            // Skips the fallback below so the computed inclusive amounts are not
                            // overwritten with the exclusive ones.
                            continue;
                        }
                    }

                    // Fallback: the inclusive price is the exclusive unit price, converted from
                    // the foreign price for foreign quotes.
                    if (foreignEvent)
                    {
                        line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                        line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                    }
                    else
                    {
                        line.UnitAmountInclusive = line.UnitAmount;
                    }
                }
            }
        }

        protected override void OnBeforeItemDelete(IDataSession ds, IPurchaseQuote itemToDelete)
        {
            // References held by purchase events and purchase orders are removed before the base
            // delete step runs.
            DeleteReferencesToQuoteOnAllAggregates(ds, itemToDelete.Id);
            base.OnBeforeItemDelete(ds, itemToDelete);
        }

        private void DeleteReferencesToQuoteOnAllAggregates(IDataSession ds, int quoteId)
        {
            (CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile) as ISAPIPurchaseEventService)
                .DeleteQuoteReferences(ds, quoteId);

            (CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile) as ISAPIPurchaseOrderService)
                .DeleteQuoteReferences(ds, quoteId);
        }

        private void UpdateCardInformation(IDataSession ds, IPurchaseQuote item)
        {
            // Logging depends on the company preference AutoLogForPurchases; quotes without a
            // CardId are skipped because the log entry is created for that card.
            if (((IIntCompanyPreferences) CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences()).AutoLogForPurchases)
            {
                if (item.CardId.HasValue)
                {
                    var service = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile); //Get the ContactLogService
                    var newLogItem = service.GetNewItem(ds, item.CardId.Value);
                    newLogItem.ContactDate = item.DateOccurred;
                    // The amount shown is the local Amount plus EffectiveTaxAmount formatted with
                    // the "C" currency format of the current culture; for example 100 + 10 appears
                    // as "$110.00" under an en-US culture.
                    var foreignAmount = (item.Amount.Value + item.EffectiveTaxAmount.Value).ToString("C");
                    newLogItem.Notes = $"Quote No. {item.EventId} for {foreignAmount}";
                    // The log entry is inserted in the caller's data session, so it is written
                    // together with the quote insert or update.
                    service.InsertItem(ds, newLogItem, true);
                }
            }
        }

        /// <summary>
        /// Gets the quotes with matching criteria.
        /// </summary>
        /// <param name="cardId">The card id of the criteria.</param>
        /// <param name="from">The date from of the criteria.</param>
        /// <param name="to">The date to of the criteria.</param>
        /// <returns>A list of matching items.</returns>
        public IEnumerable<IPurchaseQuote> GetPurchaseQuotes(int? cardId, DateTime from, DateTime to)
        {
            // The public overload checks authorisation and opens its own summary session, which is
            // disposed when the call returns.
            Authorize();
            using (IUnitOfWork unitOfWork = this.CompanyFile.GetSummaryDataSession(true))
                return GetPurchaseQuotes(unitOfWork, cardId, from, to);
        }

        private IEnumerable<IPurchaseQuote> GetPurchaseQuotes(IDataSession ds, int? cardId, DateTime @from, DateTime to)
        {
            var query = new PurchaseQuoteQuery();

            // A null cardId means no card filter, so quotes for every card within the date range
            // are returned.
            if (cardId.HasValue)
                query.Add(new CardIdCriterion(cardId.Value));

            // The date filter is always applied; both bounds are passed to
            // DateOccurredBetweenCriterion as given.
            query.Add(new DateOccurredBetweenCriterion(@from, to));

            // ToList materialises the results while the session is still open, so the public
            // overload can dispose its unit of work before the caller enumerates them.
            return PurchaseQuoteRepository.GetItems((IUnitOfWork) ds, query).Cast<IPurchaseQuote>().ToList();
        }

        public bool HasQuotesReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new PurchaseQuoteQuery();
            query.Add(new PurchaseQuoteShippingMethodIdCriterion(shippingMethodId));

            // Counts the matching quotes and reports whether there is at least one.
            return PurchaseQuoteRepository.GetItemCount((IUnitOfWork) ds, query) > 0;
        }

        public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            // The count comes from a repository query dedicated to job ids rather than a
            // criterion-based PurchaseQuoteQuery.
            return PurchaseQuoteRepository.GetPurchaseQuotesByJobIdCount((IUnitOfWork) ds, jobId) > 0;
        }

        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            // The quotes are collected into a list before any update, so updating a quote does not
            // change the sequence being iterated.
            foreach (var o in PurchaseQuoteRepository.GetPurchaseQuotesByJobId((IUnitOfWork) ds, jobId).ToListWithCheck())
            {
                foreach (var purchaseQuoteFinancialLine in o.Lines.OfType<IPurchaseQuoteFinancialLine>())
                {
                    // Only financial lines whose JobId matches are cleared; other lines on the
                    // same quote keep their job.
                    if (purchaseQuoteFinancialLine.JobId == jobId)
                    {
                        purchaseQuoteFinancialLine.JobId = null;
                    }
                }
                // Each quote returned by the job query is saved without validation, whether or not
                // any of its lines changed.
                UpdateItemWithNoValidation(ds, o);
            }
        }

        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseQuoteQuery();
            query.Add(new PurchaseQuoteCategoryIdCriterion(categoryId));
            return PurchaseQuoteRepository.GetItemCount((IUnitOfWork) ds, query) > 0;
        }

        /// <summary>
        /// Returns the repository's result directly; callers that change the quotes materialise it
        /// first.
        /// </summary>
        private IEnumerable<ISAPIPurchaseQuote> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseQuoteQuery();
            query.Add(new PurchaseQuoteCategoryIdCriterion(categoryId));
            return PurchaseQuoteRepository.GetItems((IUnitOfWork) ds, query);
        }

        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var o in GetEventsReferenceCategoryId(ds, categoryId).ToListWithCheck())
            {
                // The quote-level category is cleared and the quote saved without validation; no
                // line-level field is touched here.
                o.CategoryId = null;
                UpdateItemWithNoValidation(ds, o);
            }
        }

        /// <summary>
        /// Determines whether any <see cref="IPurchaseQuote"/> instances reference the speicifed <paramref name="accountId"/> 
        /// in one or more of it's <see cref="IPurchaseQuoteFinancialLine"/> line(s).
        /// </summary>
        /// <returns>
        /// <c>true</c> if at least one <see cref="IPurchaseQuote"/> instance references the <paramref name="accountId"/> provided; otherwise, <c>false</c>.
        /// </returns>
        public bool HasQuotesReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new PurchaseQuoteQuery();
            query.Add(new PurchaseQuoteAccountIdCriterion(accountId));
            // Uses HasAnyItems instead of counting, unlike the other reference checks in this
            // class.
            return PurchaseQuoteRepository.HasAnyItems((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// Determines if any <see cref="IPurchaseQuote"/> instances
        /// reference a specified <see cref="IContact"/>.
        /// </summary>
        /// <param name="ds">The current <see cref="IDataSession"/>.</param>
        /// <param name="cardId">The Id of the <see cref="IContact"/>.</param>
        /// <returns>true if at leat one <see cref="IPurchaseQuote"/> instance
        /// references the <paramref name="cardId"/>, otherwise, false.</returns>
        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new PurchaseQuoteQuery();
            query.Add(new PurchaseQuoteCardIdCriterion(cardId));
            // Counts quotes with the given card and reports whether there is at least one.
            return PurchaseQuoteRepository.GetItemCount((IUnitOfWork) ds, query) > 0;
        }

        public void RemovePurchaseQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId)
        {
            ((IPurchaseQuoteRepository) this.Repository).RemovePurchaseQuoteTemplateReferenceBySourceTemplateId((IUnitOfWork) ds, sourceTemplateId);
        }

        /// <summary>
        /// Maps a position in the quote's full Lines list to an index in the LineData list, which
        /// holds only financial lines. For example with lines [header, financial, financial],
        /// lineNo 2 returns 1; List.FindIndex returns -1 when no entry has that LineId.
        /// </summary>
        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, l => l.LineId == lineNo);
        }

        /// <summary>
        /// Set's Tax on a purchaseQuote in a given line.
        /// </summary>
        /// <param name="purchaseQuote">The overall purchaseQuote.</param>
        /// <param name="lineIndex">The zero based index of the line being changed.</param>
        /// <param name="taxCode">The new Tax code to set.</param>
        /// <returns>The changed purchaseQuote</returns>
        public IPurchaseQuote SetTax(IPurchaseQuote purchaseQuote, int lineIndex, ITaxCode taxCode)
        {
            return this.SetTaxLocally(purchaseQuote, lineIndex, taxCode, null);
        }

        public IPurchaseQuote SetTax(IPurchaseQuote purchaseQuote, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
        {
            return this.SetTaxLocally(purchaseQuote, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        /// <summary>
        /// Set tax locally on a purchaseQuote in a given line.
        /// </summary>
        /// <param name="purchaseQuote">The overall purchaseQuote.</param>
        /// <param name="lineIndex">The zero based index of the line being changed.</param>
        /// <param name="taxCode">The new Tax code to set.</param>
        /// <param name="taxCodes">A Dictionary of tax codes. If null, then tax code is loaded in from database.</param>
        /// <returns>The changed purchaseQuote</returns>
        public IPurchaseQuote SetTaxLocally(IPurchaseQuote purchaseQuote, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodes)
        {
            this.CheckSetTaxParameters(purchaseQuote, lineIndex);
            // A direct cast, so a line that is not a financial line throws InvalidCastException
            // here.
            var line = (IPurchaseQuoteFinancialLine)purchaseQuote.Lines.ElementAt(lineIndex);
            // Adjustment lines are rejected because they must be given a tax-inclusive amount
            // through the other SetTaxLocally overload.
            if (line is IPurchaseQuoteAdjustmentLine)
            {
                throw new HuxleyApplicationException(ExceptionCodes.E16007, "An adjustment line must use the other SetTax.");
            }

            if (taxCode == null)
            {
                // A null tax code removes the line's tax transaction and leaves its amount
                // unchanged.
                line.TaxTransaction = null;
            }
            else
            {
                var lineData = CreateLineDataList(purchaseQuote);
                // lineNo is the line's index among financial lines only, which is what the tax
                // service expects in the LineData list.
                var lineNo = FindDataLineInEventLines(lineData, lineIndex);
                var purchaseQuoteLineTaxTransaction =
                    this.CreateTaxTransactionForLineTaxExclusive((ISAPIPurchaseQuote)purchaseQuote, lineNo, false, (ISAPITaxCode)taxCode);
                line.TaxTransaction = purchaseQuoteLineTaxTransaction;
            }

            // Later lines are reapportioned only when they exist, because ReapportionTaxes throws
            // ArgumentException for a starting index at or past the end; they are recalculated
            // tax-exclusive, keeping their amounts.
            if (lineIndex + 1 < purchaseQuote.Lines.Count())
            {
                this.ReapportionTaxes(purchaseQuote, lineIndex + 1, true, false, taxCodes);
            }

            return purchaseQuote;
        }

        /// <summary>
        /// Set's Tax on a purchaseQuote in a given line.
        /// </summary>
        /// <param name="purchaseQuote">The overall purchaseQuote.</param>
        /// <param name="lineIndex">The zero based index of the line being changed.</param>
        /// <param name="taxCode">The new Tax code to set.</param>
        /// <param name="taxInclusiveAmount">The new tax inclusive amount to set.</param>
        /// <param name="taxCodes">A Dictionary of tax codes. If null, then tax code is loaded in from database.</param>
        /// <returns>The changed purchaseQuote</returns>
        public IPurchaseQuote SetTaxLocally(IPurchaseQuote purchaseQuote, int lineIndex, ITaxCode taxCode,
            decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodes)
        {
            this.CheckSetTaxParameters(purchaseQuote, lineIndex);
            var line = (IPurchaseQuoteFinancialLine)purchaseQuote.Lines.ElementAt(lineIndex);

            // A TaxCollected code stores the supplied amount as the line amount and then runs the
            // tax-exclusive SetTax, so tax is computed on top of that amount.
            if (taxCode != null && taxCode.CodeType == TaxCodeType.TaxCollected)
            {
                if (purchaseQuote.IsForeignPurchase)
                {
                    line.AmountForeign = taxInclusiveAmount;
                    // Local amount is the foreign amount divided by the exchange rate (1 when
                    // missing) and rounded to local currency: foreign 115 at rate 0.5 gives 230.
                    line.Amount.Value = RoundingUtility.RoundLocalCurrency(
                        line.AmountForeign.GetValueOrDefault() / purchaseQuote.CurrencyExchangeRate.GetValueOrDefault(1));
                }
                else
                {
                    line.Amount.Value = taxInclusiveAmount;
                }

                this.SetTax(purchaseQuote, lineIndex, taxCode);
            }
            else if (typeof(IPurchaseQuoteAdjustmentLine).IsAssignableFrom(line.GetType()))
            {
                if (taxCode == null)
                {
                    // With no tax code the whole supplied amount becomes the line amount,
                    // converted to local currency for foreign quotes.
                    line.TaxTransaction = null;
                    if (purchaseQuote.IsForeignPurchase)
                    {
                        line.AmountForeign = taxInclusiveAmount;
                        line.Amount.Value = RoundingUtility.RoundLocalCurrency(
                            line.AmountForeign.GetValueOrDefault() / purchaseQuote.CurrencyExchangeRate.GetValueOrDefault(1));
                    }
                    else
                    {
                        line.Amount.Value = taxInclusiveAmount;
                    }
                }
                else
                {
                    var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
                    // With a tax code the tax service builds the transaction straight from the
                    // supplied amount; the line's Amount is not changed in this branch.
                    line.TaxTransaction = taxService.CreateTaxTransaction(
                        taxCode,
                        purchaseQuote.DateOccurred,
                        taxInclusiveAmount,
                        true,
                        false);
                }
            }
            else
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    if (purchaseQuote.IsForeignPurchase)
                    {
                        line.AmountForeign = taxInclusiveAmount;
                        line.Amount.Value = RoundingUtility.RoundLocalCurrency(
                            line.AmountForeign.GetValueOrDefault() / purchaseQuote.CurrencyExchangeRate.GetValueOrDefault(1));
                    }
                    else
                    {
                        line.Amount.Value = taxInclusiveAmount;
                    }
                }
                else
                {
                    var lineData = CreateLineDataList(purchaseQuote);
                    // The LineData index is looked up from the full line position because the tax
                    // service indexes financial lines only.
                    var lineNo = FindDataLineInEventLines(lineData, lineIndex);
                    var purchaseQuoteLineTaxTransaction =
                        this.CreateTaxTransactionForLineTaxInclusive((ISAPIPurchaseQuote)purchaseQuote, lineNo, false, (ISAPITaxCode)taxCode, taxInclusiveAmount);

                    line.TaxTransaction = purchaseQuoteLineTaxTransaction;
                    // The net line amount is the supplied inclusive amount minus the effective tax
                    // in the quote's own currency.
                    var lineAmount = taxInclusiveAmount -
                        (purchaseQuote.IsForeignPurchase
                             ? purchaseQuoteLineTaxTransaction.EffectiveTaxAmountForeign
                             : purchaseQuoteLineTaxTransaction.EffectiveTaxAmount.Value);
                    if (purchaseQuote.IsForeignPurchase)
                    {
                        // foreignTaxExclusiveAmount holds the foreign net amount plus foreign tax,
                        // the inclusive total. Converting that total and then subtracting local
                        // tax makes local net plus local tax equal the rounded converted total:
                        // foreign 110 with tax 10 at rate 0.5 gives 220, and local tax 20 leaves
                        // Amount 200.
                        line.AmountForeign = lineAmount;
                        decimal foreignTaxExclusiveAmount = (line.AmountForeign + purchaseQuoteLineTaxTransaction.EffectiveTaxAmountForeign).Value;
                        decimal taxExclusiveAmount = RoundingUtility.RoundLocalCurrency(
                            foreignTaxExclusiveAmount /
                            purchaseQuote.CurrencyExchangeRate.GetValueOrDefault(1));
                        line.Amount.Value = taxExclusiveAmount - purchaseQuoteLineTaxTransaction.EffectiveTaxAmount.Value;
                    }
                    else
                    {
                        line.Amount.Value = lineAmount;
                    }
                }

                // Later lines are recalculated tax-inclusive, so their totals stay fixed and their
                // net amounts absorb any change in tax.
                if (lineIndex + 1 < purchaseQuote.Lines.Count)
                {
                    this.ReapportionTaxes(purchaseQuote, lineIndex + 1, false, false, taxCodes);
                }
            }

            return purchaseQuote;
        }

        private void CheckSetTaxParameters(IPurchaseQuote purchaseQuote, int lineIndex)
        {
            if (purchaseQuote == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.E14001, "purchaseQuote is null");
            }

            if (purchaseQuote.Lines == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.E14001, "line is null");
            }

            // lineIndex must lie in 0 to Count - 1; for example with three lines, index 3 or -1
            // throws E16007.
            if (purchaseQuote.Lines.Count <= lineIndex || lineIndex < 0)
            {
                throw new HuxleyApplicationException(ExceptionCodes.E16007, "line is not in this purchaseEvent");
            }
        }

        /// <summary>
        /// Create's a new tax transaction for a given line in a purchaseQuote given that there is a tax exclusive amount already set in the summary amount.
        /// </summary>
        /// <param name="purchaseQuote">The overall invoice.</param>
        /// <param name="lineNo">The number of the line needing changing.</param>
        /// <param name="isCollected">Whether the tax is Collected or Payed.</param>
        /// <param name="taxCode">The tax code to be used in the calculation.</param>
        /// <returns>A new tax transaction object.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPIPurchaseQuote purchaseQuote, int lineNo,
            bool isCollected, ISAPITaxCode taxCode)
        {
            // lineNo is checked against the full line count, then the LineData snapshot is built
            // fresh and handed to the tax service with the quote as its currency details.
            CheckCreateTaxTransactionForLineParameters(lineNo, purchaseQuote, taxCode);
            List<LineData> lineData = CreateLineDataList(purchaseQuote);
            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return taxService.CreateTaxTransactionForLineTaxExclusive(lineData, lineNo, purchaseQuote.DateOccurred, isCollected, taxCode, (IForeignCurrencyDetails)purchaseQuote);
        }

        /// <summary>
        /// Create's a new tax transaction for a given line in a purchaseQuote given that there is a tax inclusive amount already set in the summary amount.
        /// </summary>
        /// <param name="purchaseQuote">The overall invoice.</param>
        /// <param name="lineNo">The number of the line needing changing.</param>
        /// <param name="isCollected">Whether the tax is Collected or Payed.</param>
        /// <param name="taxCode">The tax code to be used in the calculation.</param>
        /// <param name="taxInclusiveAmount">The amount of the line including tax.</param>
        /// <returns>A new tax transaction object.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPIPurchaseQuote purchaseQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
        {
            // Same checks and snapshot as the tax-exclusive version, with the inclusive amount
            // passed through to the tax service.
            CheckCreateTaxTransactionForLineParameters(lineNo, purchaseQuote, taxCode);
            List<LineData> lineData = CreateLineDataList(purchaseQuote);
            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return taxService.CreateTaxTransactionForLineTaxInclusive(
                lineData,
                lineNo,
                purchaseQuote.DateOccurred,
                isCollected,
                taxCode,
                taxInclusiveAmount,
                purchaseQuote);
        }

        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, IPurchaseQuote purchaseQuote, ISAPITaxCode taxCode)
        {
            // The line-number check reads purchaseQuote.Lines before the null checks below run.
            if (lineNo > purchaseQuote.Lines.Count - 1)
            {
                throw new ArgumentException("Invalid line number");
            }

            if (purchaseQuote == null)
            {
                throw new ArgumentNullException("purchaseQuote");
            }

            if (taxCode == null)
            {
                throw new ArgumentNullException("taxCode");
            }
        }

        private static List<LineData> CreateLineDataList(IPurchaseQuote purchaseQuote)
        {
            var lines = new List<LineData>();
            // i counts every line, financial or not, so each LineData's LineId is the line's
            // position in the full Lines list.
            int i = 0;
            foreach (var item in purchaseQuote.Lines)
            {
                if (typeof(IPurchaseQuoteFinancialLine).IsAssignableFrom(item.GetType()))
                {
                    var purchaseQuoteLine = item as IPurchaseQuoteFinancialLine;
                    // Foreignness is judged from ForeignCurrencyId, which decides whether LineData
                    // carries foreign or local amounts.
                    var lineData = CreateLineData(purchaseQuoteLine, i, purchaseQuote.ForeignCurrencyId.HasValue);
                    if (lineData != null)
                    {
                        lines.Add(lineData);
                    }
                }

                ++i;
            }

            return lines;
        }

        private static LineData CreateLineData(IPurchaseQuoteFinancialLine line, int lineIndex, bool isForeign)
        {
            // Non-item financial lines count as one unit; item lines use their own UnitCount.
            decimal lineCount = 1.0M;
            var itemLine = line as IPurchaseQuoteItemLine;
            if (itemLine != null)
            {
                lineCount = itemLine.UnitCount;
            }

            return new LineData(
                lineIndex,
                line.AccountId.GetValueOrDefault(0),
                isForeign
                   ? line.AmountForeign.GetValueOrDefault()
                   : line.Amount.Value,
                lineCount,
                line.TaxTransaction,
                false);
        }

        private void ReapportionTaxes(IPurchaseQuote purchaseQuote, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodes)
        {
            // The starting index must be within the lines; a start equal to Count throws, which is
            // why the SetTaxLocally overloads check for a later line first.
            if ((startingFromLineNumber + 1) > purchaseQuote.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }

            if (purchaseQuote == null)
            {
                throw new ArgumentNullException("purchaseQuote");
            }

            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            for (var i = startingFromLineNumber; i < purchaseQuote.Lines.Count; i++)
            {
                // A line is reapportioned only if its runtime type implements
                // IPurchaseOrderFinancialLine, casts to IPurchaseQuoteFinancialLine and already
                // has a tax transaction; lines without tax are skipped.
                if (typeof(IPurchaseOrderFinancialLine).IsAssignableFrom(purchaseQuote.Lines[i].GetType()))
                {
                    var currentSaleLine = purchaseQuote.Lines[i] as IPurchaseQuoteFinancialLine;
                    if (currentSaleLine != null && currentSaleLine.TaxTransaction != null)
                    {
                        this.ReapportionTaxesForLine(purchaseQuote, currentSaleLine, i, isTaxExclusive, isCollected, taxService, taxCodes);
                    }
                }
            }
        }

        private void ReapportionTaxesForLine(
            IPurchaseQuote purchaseQuote,
            IPurchaseQuoteFinancialLine currentSaleLine,
            int lineNumber,
            bool isTaxExclusive,
            bool isCollected,
            ISAPITaxService taxService,
            IDictionary<int, ITaxCode> taxCodes)
        {
            // The snapshot is rebuilt for every line because reapportioning an earlier line in
            // tax-inclusive mode can change its amount, which later calculations must see.
            var lineData = CreateLineDataList(purchaseQuote);
            ITaxTransaction originalTaxTransaction = currentSaleLine.TaxTransaction;
            int lineNo = FindDataLineInEventLines(lineData, lineNumber);

            if (isTaxExclusive)
            {
                // Tax-exclusive mode recalculates tax from the current amount and copies the
                // component amounts into the existing transaction; the line amount itself is left
                // unchanged.
                CopyComponentAmounts(
                    taxService.CreateTaxTransactionForLineTaxExclusive(
                        lineData,
                        lineNo,
                        purchaseQuote.DateOccurred,
                        isCollected,
                        originalTaxTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodes),
                        purchaseQuote),
                    originalTaxTransaction);
                return;
            }

            // Tax-inclusive mode keeps the line's total fixed: amount 100 with tax 10 gives a
            // total of 110, and if the new tax is 9 the amount becomes 101.
            decimal? lineAmount = currentSaleLine.Amount.Value + currentSaleLine.TaxTransaction.EffectiveTaxAmount.Value;
            var newTaxTransactionForLineTaxInclusive =
                taxService.CreateTaxTransactionForLineTaxInclusive(
                    lineData,
                    lineNo,
                    purchaseQuote.DateOccurred,
                    isCollected,
                    originalTaxTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodes),
                    lineAmount.Value,
                    purchaseQuote);
            // Component amounts are copied before the net is worked out; the net uses the new
            // transaction's effective tax.
            CopyComponentAmounts(newTaxTransactionForLineTaxInclusive, originalTaxTransaction);
            
            currentSaleLine.Amount.Value = lineAmount.Value - newTaxTransactionForLineTaxInclusive.EffectiveTaxAmount.Value;
        }

        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            foreach (var tc in taxTransaction.Component)
            {
                ITaxTransactionComponent currentComponent = tc;

                // Single throws InvalidOperationException if the existing transaction has no
                // component, or more than one, with the same TaxCodeId.
                var updatedTaxComponent = currentLineTransaction.Component.Single(
                    ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);
                // Only amounts that differ are written, and the existing transaction object stays
                // on the line rather than being replaced.
                if (updatedTaxComponent.Amount.Value != tc.Amount.Value)
                {
                    updatedTaxComponent.Amount.Value = tc.Amount.Value;
                }
            }
        }
        /// <summary>
        /// Removes the references to the quote from purchase events before deleting it.
        /// </summary>
        public override bool DeleteItem(IDataSession ds, IPurchaseQuote item, out IEnumerable<IValidationResult> result)
        {
            // Purchase-event references are cleared before the base delete, which returns its
            // validation results through result.
            RemovePurchaseQuoteReference(ds, item);

            return base.DeleteItem(ds, item, out result);
        }

        /// <summary>
        /// Only purchase events are handled here; purchase-order references are cleared in
        /// OnBeforeItemDelete.
        /// </summary>
        private void RemovePurchaseQuoteReference(IDataSession ds, IBusinessObject itemToDelete)
        {
            var purchaseEventService = Application.CreateService<ISAPIPurchaseEventService>(CompanyFile);
            purchaseEventService.DeleteQuoteReferences(ds, itemToDelete.Id);
        }
        
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            // The session work runs inside a HuxleyTransactionScope on the company file's
            // connection; the as-cast passes null if the connection is not an ISAPIConnection.
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                using (var unitOfWork = this.CompanyFile.GetSummaryDataSession(false))
                {
                    this.UpdateDocumentAction(unitOfWork, ids, documentActionPerformed);
                    // Changes are submitted before the scope is completed, so an exception from
                    // the update or SubmitChanges leaves the scope uncompleted.
                    unitOfWork.SubmitChanges();
                }

                scope.Complete();
            }
        }

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds,
            DocumentAction documentActionPerformed)
        {
            // The session overload performs no authorisation check and does not submit changes;
            // the caller's session must do so.
            PurchaseQuoteRepository.UpdateDocumentAction((IUnitOfWork) ds, eventIds, documentActionPerformed);
        }
    }
}
