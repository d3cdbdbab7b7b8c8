/*
 * Manages general accounting (journal) events through the base class's hooks. Before insert or
 * update validation it assigns an EventId from the identifier sequence. When an event is turned
 * into a general journal transaction, each finance line becomes a journal line and each tax
 * component adds its own lines. It computes line tax in tax-exclusive or tax-inclusive mode on the
 * in-memory event and then recalculates the lines after the edited one. It clears job, category
 * and reversal references that point at events, and posts or updates end-of-year adjustments as
 * locked, local-currency system events.
 */
using JetBrains.Annotations;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core.Validation.Services;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Services;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    [RegisterProfiledType(typeof(IGeneralAccountingService))]
    [EndpointContract(typeof(IIntGeneralAccountingEventService))]
    public partial class GeneralAccountingService : EventManagementServiceBase<IGeneralAccountingEvent, ISAPIGeneralAccountingEvent>, ISAPIGeneralAccountingEventService
    {
        /// <summary>
        /// Result holder for processing an event: a single updated record journal id, a set of such
        /// ids, and the validation results produced along the way.
        /// </summary>
        public class GeneralAccoutingEventProcessReturn
        {
            public int? UpdatedRecordJournalId { get; set; }
            public IEnumerable<int> UpdatedRecordJournalIds { get; set; }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

        /// <summary>
        /// Passes the company file to the base class, which supplies CompanyFile, Application,
        /// Repository and JournalServiceInstance to the members below.
        /// </summary>
        public GeneralAccountingService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// Authorize runs before the repository is touched, so an unauthorised caller gets no line.
        /// The line returned is only a new in-memory line and nothing is saved.
        /// </summary>
        public IGeneralAccountingEventLine GetLine()
        {
            Authorize();
            return GeneralAccountingEventRepository.GetNewLine();
        }

        /// <summary>
        /// Opens its own transacted unit of work and calls GetNextFormattedValue. The private
        /// overload below calls IncrementAndReturnFormattedValue on the caller's session instead.
        /// The unit of work is disposed as soon as the value is returned.
        /// </summary>
        public string GetNextEventId()
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(transacted: true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                                  .GetNextFormattedValue(ds, IdentifierSequenceEventType.GeneralAccountingEvent);
            }
        }

        /// <summary>
        /// Leaves any EventId already present untouched. Only a null or empty id takes a value from
        /// the sequence, so a user-entered id never advances the sequence here.
        /// </summary>
        private void GetNextEventId(IDataSession ds, IBusinessEventBase item)
        {
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.GeneralAccountingEvent);
            }
        }

        /// <summary>
        /// Runs before update validation so the validators see a populated EventId, for example on
        /// an event saved earlier with a blank id.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IGeneralAccountingEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Same as the update hook: the id is filled in before insert validation runs, not after.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IGeneralAccountingEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// After the base delete, any reversal events that still point at this event have their
        /// link cleared. The deleted EventId is then handed to the sequence service, which adjusts
        /// the sequence only if it equals the last number issued.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, IGeneralAccountingEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete.Id);
            CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                                   .SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.GeneralAccountingEvent, eventToDelete.EventId);
        }

        /// <summary>
        /// Only events created from a template do extra work. The event is saved back to its
        /// template, and every schedule tied to that template is rescheduled relative to the
        /// event's DateOccurred, all in the same data session.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, IGeneralAccountingEvent item)
        {
            base.OnInsertEvent(ds, item);

            if (item.SourceTemplateId.HasValue)
            {
                var templateService = (ISAPIGeneralAccountingEventTemplateService)Application.CreateService<IGeneralAccountingEventTemplateService>(CompanyFile);
                templateService.Save2Template(ds, (ISAPIGeneralAccountingEvent)item);

                var scheduleIds = ((ISAPICreateGeneralAccountingEventFromTemplateActionService)Application.CreateService<ICreateGeneralAccountingEventFromTemplateActionService>(CompanyFile))
                                     .GetSchedulesByTemplateId(ds, item.SourceTemplateId.Value);

                ((ISAPIPeriodicScheduleService)Application.CreateService<IPeriodicScheduleService>(CompanyFile))
                    .Reschedule(ds, scheduleIds, item.DateOccurred);
            }
        }

        /// <summary>
        /// Remainders are distributed before the base update runs, so the update works with the
        /// adjusted line amounts.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IGeneralAccountingEvent editedEvent)
        {
            DistributeRemainders(editedEvent);
            base.OnUpdateEvent(ds, editedEvent);
        }

        /// <summary>
        /// A non-reversal event is cloned before DistributeRemainders, so a preview never changes
        /// the caller's object. A reversal is previewed exactly as given.
        /// </summary>
        public override IEnumerable<IJournalTransaction> PreviewEvent(IGeneralAccountingEvent item)
        {
            IGeneralAccountingEvent generalAccountingEvent = item;

            if (!item.IsReversal)
            {
                generalAccountingEvent = ((ISAPIGeneralAccountingEvent)item).Clone();
                DistributeRemainders(generalAccountingEvent);
            }

            return base.PreviewEvent(generalAccountingEvent);
        }

        /// <summary>
        /// Starts a GeneralJournal transaction dated at DateOccurred and copies the memo, EventId,
        /// 13-period flag and foreign currency onto the header.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IGeneralAccountingEvent generalAccountingEvent)
        {
            ISAPIJournalTransaction newJournalItem = (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(SourceJournalType.GeneralJournal, generalAccountingEvent.DateOccurred);

            newJournalItem.Description = generalAccountingEvent.Memo;
            newJournalItem.EventIdentifier = generalAccountingEvent.EventId;
            newJournalItem.Is13Period = generalAccountingEvent.DateOccurredIs13Period;
            newJournalItem.ForeignCurrencyId = generalAccountingEvent.ForeignCurrencyId;
            newJournalItem.ForeignCurrencyCode = generalAccountingEvent.ForeignCurrencyCode;

            // Passing consolidate as false is handed straight to ConsolidateLineIntoTransaction
            // for every line.
            AddJournalLines(generalAccountingEvent, newJournalItem, false);

            return newJournalItem;
        }

        /// <summary>
        /// Only lines that are IFinanceLine produce a journal line, and a null result from
        /// CreateNewJournalLine is skipped. Tax component lines are added once all the ordinary
        /// lines are in place.
        /// </summary>
        private void AddJournalLines(IGeneralAccountingEvent generalAccountingEvent, ISAPIJournalTransaction journalTransaction, bool consolidate)
        {
            foreach (IGeneralAccountingEventLine item in generalAccountingEvent.Lines)
            {
                if (item is IFinanceLine finLine)
                {
                    IJournalLine journalLine = CreateNewJournalLine(finLine, item.IsCredit);

                    if (journalLine != null)
                    {
                        JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine, consolidate);
                    }
                }
            }

            AddTaxComponentJournalLines(journalTransaction, generalAccountingEvent.Lines);
        }

        /// <summary>
        /// Goes through every tax component of every line that has a tax transaction. Lines with no
        /// AccountId add no tax lines at all. Components that are not post-event or expensed are
        /// gathered in unexpensedTaxLines first and added to the transaction in one batch at the
        /// end.
        /// </summary>
        private void AddTaxComponentJournalLines(IJournalTransaction journalTransaction, IEnumerable<IGeneralAccountingEventLine> businessLines)
        {
            List<IJournalLine> unexpensedTaxLines = new List<IJournalLine>();

            foreach (IGeneralAccountingEventLine line in businessLines.Where(l => l.TaxTransaction != null))
            {
                foreach (ITaxTransactionComponent component in line.TaxTransaction.Component)
                {
                    // An expensed component on a line that has both an account and a job is posted
                    // to the line's account and carries the job.
                    if (line.AccountId is not null && line.JobId is not null && component is IExpensedComponent)
                    {
                        IEnumerable<IJournalLine> newLines = CreateTaxComponentJournalLines(component, line.IsCredit, string.Empty,
                                                                                            null, line.AccountId.Value);
                        foreach (IJournalLine newLine in newLines)
                        {
                            // CreateTaxComponentJournalLines is not given the job, so it is
                            // stamped onto each generated line here.
                            newLine.JobId = line.JobId;
                        }

                        JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, newLines);
                        continue;
                    }
                    else if (line.AccountId is not null)
                    {
                        IEnumerable<IJournalLine> newLines = CreateTaxComponentJournalLines(component, line.IsCredit, string.Empty,
                                                                                            null, line.AccountId.Value);
                        // Post-event and expensed components without a job go straight into the
                        // transaction. Other components are merged into the pending list through
                        // ConsolidateLinesIntoJournalLines.
                        if (component is IPostEventComponent || component is IExpensedComponent)
                            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, newLines);
                        else
                            JournalServiceInstance.ConsolidateLinesIntoJournalLines(unexpensedTaxLines, newLines);
                    }
                }
            }

            // The merged non-expensed tax lines are added with AddLinesIntoTransaction, not
            // consolidated.
            JournalServiceInstance.AddLinesIntoTransaction(journalTransaction, unexpensedTaxLines);
        }

        /// <summary>
        /// Resolved from the repository factory on every access and cast to the general accounting
        /// repository type.
        /// </summary>
        private IGeneralAccountingEventRepository GeneralAccountingEventRepository => (IGeneralAccountingEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIGeneralAccountingEvent>();

        /// <summary>
        /// Builds the reversal from a repository duplicate of the original and calls Reverse on it.
        /// It records the original's Id so RemoveReversalReferenceToEvent can find it later.
        /// IsDeposited is cleared so the new event does not inherit the original's deposit state.
        /// </summary>
        public override IGeneralAccountingEvent GetReversal(IGeneralAccountingEvent originalEvent)
        {
            var evt = GeneralAccountingEventRepository.GetDuplicateItem((ISAPIGeneralAccountingEvent)originalEvent);
            evt.Reverse();
            evt.ReversedGeneralAccountingEventId = originalEvent.Id;
            evt.IsDeposited = false;
            return evt;
        }

        /// <summary>
        /// True when the repository count of events using the job is greater than zero.
        /// </summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return GeneralAccountingEventRepository.GetGeneralAccountingEventByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        /// <summary>
        /// Only lines whose JobId equals jobId are cleared; other lines keep their jobs. Each event
        /// is then saved with UpdateItemWithNoValidation.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            IEnumerable<ISAPIGeneralAccountingEvent> events = GeneralAccountingEventRepository.GetGeneralAccountingEventByJobId((IUnitOfWork)ds, jobId);

            foreach (ISAPIGeneralAccountingEvent ev in events)
            {
                foreach (IGeneralAccountingEventLine line in ev.Lines.Where(e => e.JobId == jobId))
                {
                    line.JobId = null;
                }
                UpdateItemWithNoValidation(ds, ev);
            }
        }

        /// <summary>
        /// Same category query as GetEventsReferenceCategoryId, but it asks only for a count.
        /// </summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var criteria = new GeneralAccountingEventQuery();
            criteria.Add(new GeneralAccountingCategoryIdCriterion(categoryId));

            return ((IGeneralAccountingEventRepository)Repository).GetItemCount((IUnitOfWork)ds, criteria) > 0;
        }

        private IEnumerable<ISAPIGeneralAccountingEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            GeneralAccountingEventQuery criteria = new GeneralAccountingEventQuery();
            criteria.Add(new GeneralAccountingCategoryIdCriterion(categoryId));

            return ((IGeneralAccountingEventRepository)Repository).GetItems((IUnitOfWork)ds, criteria);
        }

        /// <summary>
        /// Clears the header CategoryId on each matching event and saves it without validation.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPIGeneralAccountingEvent evt in GetEventsReferenceCategoryId(ds, categoryId))
            {
                evt.CategoryId = null;
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// Looks up every event whose reversal link equals id, clears the link and saves it through
        /// UpdateItem. This method is also called from OnDeleteEvent.
        /// </summary>
        public void RemoveReversalReferenceToEvent(IDataSession ds, int id)
        {
            IEnumerable<ISAPIGeneralAccountingEvent> reversedEvents = GeneralAccountingEventRepository.GetGeneralAccountingEventByReversalId((IUnitOfWork)ds, id);
            foreach (var evt in reversedEvents)
            {
                evt.ReversedGeneralAccountingEventId = null;
                UpdateItem(ds, evt, false);
            }
        }

        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return GeneralAccountingEventRepository.GetGeneralAccountingEventByTaxCodeId((IUnitOfWork)ds, taxCodeId);
        }

        /// <summary>
        /// Returns the flag already stored on the entity, whereas EstablishIsFinanciallyEditable
        /// works it out from the deposit state.
        /// </summary>
        public override bool IsFinanciallyEditable(IGeneralAccountingEvent evt)
        {
            return ((ISAPIGeneralAccountingEvent)evt).IsFinanciallyEditable;
        }

        public override bool IsFinanciallyDeletable(IGeneralAccountingEvent evt)
        {
            return ((ISAPIGeneralAccountingEvent)evt).IsFinanciallyDeletable;
        }

        /// <summary>
        /// Returns the index in lineData of the entry whose LineId equals lineNo, or -1 if there is
        /// none. CreateLineDataList sets LineId to each line's position in the event.
        /// </summary>
        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, l => l.LineId == lineNo);
        }

        /// <summary>
        /// Tax-exclusive entry point that always recalculates the lines after lineIndex.
        /// </summary>
        public IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent generalAccountingEvent, int lineIndex, 
                                                        ITaxCode taxCode, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return SetTaxLocallyWithReapportion(generalAccountingEvent, lineIndex, taxCode, isCollected, taxCodeMetaData, true);
        }

        /// <summary>
        /// Tax-exclusive entry point where the caller decides whether later lines are recalculated.
        /// </summary>
        public IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent generalAccountingEvent, int lineIndex,
                                                        ITaxCode taxCode, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(generalAccountingEvent, lineIndex, taxCode, isCollected, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Tax-inclusive entry point where the caller decides whether later lines are recalculated.
        /// </summary>
        public IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent aggregateEvent, int lineIndex, ITaxCode taxCode, bool isCollected,
                                                        decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, isCollected, taxInclusiveAmount, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Tax-exclusive path: the line's Amount is treated as net and is never changed here. A
        /// null taxCode removes the line's tax transaction. Otherwise tax is computed from line
        /// data built from the whole event.
        /// </summary>
        private IGeneralAccountingEvent SetTaxLocallyWithReapportion(IGeneralAccountingEvent generalAccountingEvent, int lineIndex,
                                                ITaxCode taxCode, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            CheckSetTaxParameters(generalAccountingEvent, lineIndex);
            IGeneralAccountingEventLine line = generalAccountingEvent.Lines.ElementAt(lineIndex);
            if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                //calculate tax for TaxExclusive mode
                var lineData = CreateLineDataList(generalAccountingEvent);

                int dataLineIndex = FindDataLineInEventLines(lineData, lineIndex);
                ITaxTransaction taxTransaction = CreateTaxTransactionForLineTaxExclusive((ISAPIGeneralAccountingEvent)generalAccountingEvent, lineData,
                                                                                         dataLineIndex, isCollected, (ISAPITaxCode)taxCode);
                line.TaxTransaction = taxTransaction;
            }

            // Recalculates only the lines after this one. With three lines and lineIndex 1,
            // recalculation starts at 2. With lineIndex 2 the check 3 < 3 fails and nothing is
            // recalculated.
            if (reapportionTaxes && lineIndex + 1 < generalAccountingEvent.Lines.Count())
            {
                ReapportionTaxes(generalAccountingEvent, lineIndex + 1, true, isCollected, taxCodeMetaData);
            }

            return generalAccountingEvent;
        }

        /// <summary>
        /// Tax-inclusive entry point that always recalculates the lines after lineIndex.
        /// </summary>
        public IGeneralAccountingEvent SetTaxLocally(IGeneralAccountingEvent generalAccountingEvent, int lineIndex,
                                                ITaxCode taxCode, bool isCollected, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return SetTaxLocallyWithReapportion(generalAccountingEvent, lineIndex, taxCode, isCollected, taxInclusiveAmount, taxCodeMetaData, true);
        }

        /// <summary>
        /// Tax-inclusive path: taxInclusiveAmount is the gross figure, and the line's net amount is
        /// derived from it and the computed tax.
        /// </summary>
        private IGeneralAccountingEvent SetTaxLocallyWithReapportion(IGeneralAccountingEvent generalAccountingEvent, int lineIndex,
                                                ITaxCode taxCode, bool isCollected, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            CheckSetTaxParameters(generalAccountingEvent, lineIndex);

            IGeneralAccountingEventLine line = generalAccountingEvent.Lines.ElementAt(lineIndex);
            // A ForeignCurrencyId of 0 counts as local here, while CreateLineDataList treats any
            // non-null id as foreign.
            bool isForeign = (generalAccountingEvent.ForeignCurrencyId ?? 0) != 0;
            // A GrossSalesTax code stores the gross amount directly as Amount and then takes the
            // tax-exclusive path. That overload always recalculates later lines, whatever
            // reapportionTaxes is.
            if (taxCode != null && taxCode.CodeType == TaxCodeType.GrossSalesTax)
            {
                line.Amount.Value = taxInclusiveAmount;
                SetTaxLocally(generalAccountingEvent, lineIndex, taxCode, isCollected, taxCodeMetaData);
            }
            else
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    // With no tax code the whole gross amount becomes the net amount; in foreign
                    // mode it is also converted at the exchange rate.
                    UpdateAmountValue(line, taxInclusiveAmount, null, isForeign, generalAccountingEvent.CurrencyExchangeRate);
                }
                else
                {
                    //calculate tax forTaxInclusive
                    var lineData = CreateLineDataList(generalAccountingEvent);

                    int dataLineIndex = FindDataLineInEventLines(lineData, lineIndex);
                    ITaxTransaction taxTransaction = CreateTaxTransactionForLineTaxInclusive((ISAPIGeneralAccountingEvent)generalAccountingEvent, lineData,
                                                                                             dataLineIndex, isCollected, (ISAPITaxCode)taxCode,
                                                                                             taxInclusiveAmount);
                    line.TaxTransaction = taxTransaction;
                    // The net amount can only be set once the tax transaction exists, because it
                    // is the gross minus the effective tax.
                    UpdateAmountValue(line, taxInclusiveAmount, taxTransaction, isForeign, generalAccountingEvent.CurrencyExchangeRate);
                }

                // Later lines are recalculated in tax-inclusive mode (isTaxExclusive false), so
                // each keeps its gross amount and has its net amount rebuilt.
                if (reapportionTaxes && lineIndex + 1 < generalAccountingEvent.Lines.Count())
                {
                    ReapportionTaxes(generalAccountingEvent, lineIndex + 1, false, isCollected, taxCodeMetaData);
                }
            }

            return generalAccountingEvent;
        }

        /// <summary>
        /// Subtracts the effective tax from the gross amount, treating a null transaction as zero
        /// tax. Foreign example: gross 110, foreign tax 10, local tax 5, rate 2. AmountForeign
        /// becomes 100, and Amount becomes round(110 / 2) - 5 = 50. A missing rate is treated as 1.
        /// </summary>
        private void UpdateAmountValue(IGeneralAccountingEventLine line, decimal taxInclusiveAmount,
                                                                        [CanBeNull] ITaxTransaction taxTransaction, bool isForeign, decimal? currencyExchangeRate)
        {
            if (isForeign)
            {
                line.AmountForeign = taxInclusiveAmount - (taxTransaction?.EffectiveTaxAmountForeign ?? 0.0M);
                line.Amount.Value = RoundingUtility.RoundLocalCurrency(taxInclusiveAmount / (currencyExchangeRate ?? 1.0M)) - (taxTransaction?.EffectiveTaxAmount.Value ?? 0.0M);
            }
            else
            {
                line.Amount.Value = taxInclusiveAmount - (taxTransaction?.EffectiveTaxAmount.Value ?? 0.0M);
            }
        }

        /// <summary>
        /// Applies a tax code to every line in order. The arrays are indexed by line position and
        /// must be at least as long as Lines. Tax-inclusive mode is used only when the event's
        /// IsTaxInclusiveOnScreen property is true and forceIsExclusiveOnScreen is false. In
        /// exclusive mode taxInclusiveAmounts is not read.
        /// </summary>
        public IGeneralAccountingEvent SetTax(IGeneralAccountingEvent generalAccountingEvent, int[] taxCodeIds, bool[] isCollecteds, decimal[] taxInclusiveAmounts, bool forceIsExclusiveOnScreen = false)
        {
            bool IsTaxInclusiveOnScreen = false;
            if (!forceIsExclusiveOnScreen && generalAccountingEvent.Properties.TryGetValue(EventPropertyKeys.IsTaxInclusiveOnScreen, out var isTaxInclusiveOnScreen))
            {
                IsTaxInclusiveOnScreen = isTaxInclusiveOnScreen.ToBoolOrDefault();
            }

            for (int lineIndex = 0; lineIndex < generalAccountingEvent.Lines.Count(); ++lineIndex)
            {
                // A tax code service is created on each pass and the code is fetched by the id at
                // this line's position.
                ITaxCode taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(taxCodeIds[lineIndex]);
                decimal taxInclusiveAmount = taxInclusiveAmounts[lineIndex];
                bool isCollected = isCollecteds[lineIndex];
                if (IsTaxInclusiveOnScreen)
                {
                    // Each call also recalculates every later line that already has tax, with null
                    // tax code metadata.
                    SetTaxLocally(generalAccountingEvent, lineIndex, taxCode, isCollected, taxInclusiveAmount, null);
                }
                else
                {
                    SetTaxLocally(generalAccountingEvent, lineIndex, taxCode, isCollected, null);
                }
            }
            return generalAccountingEvent;
        }

        /// <summary>
        /// Single-line tax-exclusive update with null metadata; later lines are recalculated.
        /// </summary>
        public IGeneralAccountingEvent SetTax(IGeneralAccountingEvent generalAccountingEvent, int lineIndex, ITaxCode taxCode, bool isCollected)
        {
            return SetTaxLocally(generalAccountingEvent, lineIndex, taxCode, isCollected, null);
        }

        /// <summary>
        /// Single-line tax-inclusive update with null metadata; later lines are recalculated.
        /// </summary>
        public IGeneralAccountingEvent SetTax(IGeneralAccountingEvent generalAccountingEvent, int lineIndex, ITaxCode taxCode, bool isCollected, decimal taxInclusiveAmount)
        {
            return SetTaxLocally(generalAccountingEvent, lineIndex, taxCode, isCollected, taxInclusiveAmount, null);
        }

        /// <summary>
        /// A null event or null Lines raises UnauthorisedAccess, while an index outside 0 to Count
        /// - 1 raises InvalidArgument. For example, with three lines both 3 and -1 throw.
        /// </summary>
        private static void CheckSetTaxParameters(IGeneralAccountingEvent generalAccountingEvent, int lineIndex)
        {
            if (generalAccountingEvent == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.UnauthorisedAccess, "generalAccountingEvent is null");
            }

            if (generalAccountingEvent.Lines == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.UnauthorisedAccess, "line is null");
            }

            if (generalAccountingEvent.Lines.Count <= lineIndex || lineIndex < 0)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidArgument, "line is not in this generalAccountingEvent");
            }
        }

        /// <summary>
        /// Here lineNo is the index into lineData, as returned by FindDataLineInEventLines, not
        /// necessarily the event line index. The event itself is also passed to the tax service.
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPIGeneralAccountingEvent generalAccountingEvent, List<LineData> lineData, int lineNo, bool isCollected, ISAPITaxCode taxCode)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, generalAccountingEvent, taxCode);

            return ((ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxExclusive(lineData, lineNo,
                    generalAccountingEvent.DateOccurred, isCollected, taxCode, generalAccountingEvent);
        }

        /// <summary>
        /// Same as the exclusive version but also passes the gross amount, from which the tax
        /// service derives the tax.
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPIGeneralAccountingEvent generalAccountingEvent, List<LineData> lineData, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, generalAccountingEvent, taxCode);

            return ((ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxInclusive(lineData, lineNo,
                    generalAccountingEvent.DateOccurred, isCollected, taxCode, taxInclusiveAmount, generalAccountingEvent);
        }

        /// <summary>
        /// Checks only the upper bound: with three lines, lineNo 3 throws ArgumentException. A
        /// negative lineNo is not rejected here.
        /// </summary>
        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, IGeneralAccountingEvent generalAccountingEvent, ISAPITaxCode taxCode)
        {
            if (lineNo > generalAccountingEvent.Lines.Count - 1)
            {
                throw new System.ArgumentException("Invalid line number");
            }
            else if (generalAccountingEvent == null)
            {
                throw new ArgumentNullException("generalAccountingEvent");
            }
            else if (taxCode == null)
            {
                throw new ArgumentNullException("taxCode");
            }
        }

        /// <summary>
        /// Builds one LineData per line in event order, with LineId set to the line's index.
        /// Foreign mode is chosen by ForeignCurrencyId.HasValue.
        /// </summary>
        private static List<LineData> CreateLineDataList(IGeneralAccountingEvent generalAccountingEvent)
        {
            var lineData = new List<LineData>();

            var lineNum = 0;
            foreach (var line in generalAccountingEvent.Lines)
            {
                if (typeof(IGeneralAccountingEventLine).IsAssignableFrom(line.GetType()))
                {
                    LineData data = CreateLineData(line, lineNum, generalAccountingEvent.ForeignCurrencyId.HasValue);
                    if (data != null)
                    {
                        lineData.Add(data);
                    }
                }
                lineNum++;
            }

            return lineData;
        }

        /// <summary>
        /// The unit count is 1 unless the line is inventory-based. In foreign mode the amount is
        /// AmountForeign, with null treated as 0; otherwise it is Amount.Value. A null AccountId
        /// becomes 0.
        /// </summary>
        private static LineData CreateLineData(IGeneralAccountingEventLine line, int lineIndex, bool isForeign)
        {
            decimal unitCount = 1.0M;

            if (typeof(IInventoryBasedEventLine).IsAssignableFrom(line.GetType()))
            {
                unitCount = ((IInventoryBasedEventLine)line).UnitCount;
            }

            decimal amount = isForeign ? line.AmountForeign ?? 0M : line.Amount.Value;
            return new LineData(lineIndex, line.AccountId ?? 0, amount, unitCount, line.TaxTransaction, line.IsCredit);
        }

        /// <summary>
        /// Accepts a start from 0 to Count - 1. With three lines, a start of 3 gives 4 &gt; 3 and
        /// throws. Only lines that already carry a tax transaction are recalculated, and they are
        /// processed in ascending order.
        /// </summary>
        private void ReapportionTaxes(IGeneralAccountingEvent generalAccountingEvent, int startingFromLineNumber,
                                      bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxes)
        {
            if (startingFromLineNumber + 1 > generalAccountingEvent.Lines.Count || startingFromLineNumber < 0)
            {
                throw new System.ArgumentException("Invalid line number");
            }

            if (generalAccountingEvent == null)
            {
                throw new ArgumentNullException("generalAccountingEvent");
            }

            ISAPITaxService taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            for (int lineNumber = startingFromLineNumber; lineNumber < generalAccountingEvent.Lines.Count; ++lineNumber)
            {
                if (typeof(IGeneralAccountingEventLine).IsAssignableFrom(generalAccountingEvent.Lines[lineNumber].GetType()))
                {
                    IGeneralAccountingEventLine line = generalAccountingEvent.Lines[lineNumber];

                    if (line != null && line.TaxTransaction != null)
                    {
                        ReapportionTaxesForLine(generalAccountingEvent, line, lineNumber, isTaxExclusive, isCollected, taxService, taxes);
                    }
                }
            }
        }

        /// <summary>
        /// Line data is rebuilt for every line, so each recalculation sees the amounts already
        /// changed for earlier lines. The tax code is read back from the existing transaction,
        /// using the taxes dictionary.
        /// </summary>
        private void ReapportionTaxesForLine(IGeneralAccountingEvent generalAccountingEvent, IGeneralAccountingEventLine currentGeneralAccountingLine,
                                             int lineNumber, bool isTaxExclusive, bool isCollected, ISAPITaxService taxService,
                                             IDictionary<int, ITaxCode> taxes)
        {
            var lineData = CreateLineDataList(generalAccountingEvent);
            ITaxTransaction taxTransaction = currentGeneralAccountingLine.TaxTransaction;
            int dataLineIndex = FindDataLineInEventLines(lineData, lineNumber);

            if (isTaxExclusive)
            {
                // Exclusive mode copies only the new component amounts into the existing
                // transaction object. The line's net Amount is left unchanged.
                CopyComponentAmounts(taxService.CreateTaxTransactionForLineTaxExclusive(lineData, dataLineIndex,
                                                         generalAccountingEvent.DateOccurred, isCollected,
                                                         taxTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxes),
                                                         generalAccountingEvent), taxTransaction);
            }
            else
            {
                bool isForeign = (generalAccountingEvent.ForeignCurrencyId ?? 0) != 0;
                // Inclusive mode holds the gross amount fixed. For example, Amount 100 with tax 10
                // gives gross 110; if the new tax is 12, the net becomes 98.
                decimal valueToProvide = getTotalTaxIncludedAmount(currentGeneralAccountingLine, isForeign);

                var newTaxTransaction = taxService.CreateTaxTransactionForLineTaxInclusive(lineData, dataLineIndex,
                                                            generalAccountingEvent.DateOccurred, isCollected,
                                                            taxTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxes), valueToProvide, generalAccountingEvent);

                // The line keeps its original transaction object, which receives the new component
                // amounts; the net amount below is computed from the new transaction.
                CopyComponentAmounts(newTaxTransaction, taxTransaction);

                if (isForeign)
                {
                    currentGeneralAccountingLine.AmountForeign = valueToProvide - newTaxTransaction.EffectiveTaxAmountForeign;
                    currentGeneralAccountingLine.Amount.Value = RoundingUtility.RoundLocalCurrency(valueToProvide / (generalAccountingEvent.CurrencyExchangeRate ?? 1.0M)) - newTaxTransaction.EffectiveTaxAmount.Value;
                }
                else
                {
                    currentGeneralAccountingLine.Amount.Value = valueToProvide - newTaxTransaction.EffectiveTaxAmount.Value;
                }
            }
        }

        /// <summary>
        /// Net amount plus effective tax, in foreign or local currency. The line must have a
        /// TaxTransaction, which ReapportionTaxes ensures.
        /// </summary>
        private decimal getTotalTaxIncludedAmount(IGeneralAccountingEventLine line, bool isForeign)
        {
            if (!isForeign)
            {
                return line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value;
            }
            else
            {
                return (line.AmountForeign ?? 0M) + line.TaxTransaction.EffectiveTaxAmountForeign;
            }
        }

        /// <summary>
        /// Matches components by TaxCodeId. If the current transaction has no components, nothing
        /// is copied. Otherwise every new component must match exactly one existing component, or
        /// Single throws InvalidOperationException.
        /// </summary>
        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            foreach (var component in taxTransaction.Component)
            {
                var currentComponent = component;

                if (currentLineTransaction.Component.Any())
                {
                    var ttc = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);
                    ttc.Amount.Value = component.Amount.Value;
                    ttc.AmountForeign = component.AmountForeign;
                }
            }
        }

        /// <summary>
        /// Resolved from the repository factory on each access; used only for the bank deposit
        /// checks.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository => (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>();

        /// <summary>
        /// When the caller already knows the deposit state it is used directly; a null value
        /// triggers a repository lookup instead. An event included in a bank deposit is not
        /// financially editable.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IGeneralAccountingEvent evt, bool? isIncludedInBankDeposit)
        {
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                {
                    return false;
                }
            }
            else
            {
                if (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIGeneralAccountingEvent)evt))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A new event skips the lookup and counts as deletable. A saved event is not deletable
        /// once it is included in a bank deposit.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IGeneralAccountingEvent evt)
        {
            if ((!evt.IsNew) && (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIGeneralAccountingEvent)evt)))
            {
                return false;
            }

            return true;
        }

        public IGeneralAccountingEvent PostEndOfYearAdjustment(IDataSession dataSession, IGeneralAccountingEvent gae)
        {
            // The EventId is assigned on gae before validation, so the clone made below carries
            // the same id.
            var uow = (IUnitOfWork)dataSession;
            OnBeforeInsertValidation(uow, gae);
            var validationResults = PerformInsertValidation(uow, gae).ToList();
            // The results go to CanIgnoreErrorsForEofy; the event is posted only if that returns
            // true, otherwise all results are thrown.
            if (!CanIgnoreErrorsForEofy(validationResults))
            {
                throw new HuxleyValidationException(validationResults);
            }

            // The stored copy is locked against financial edits and deletion and marked IsSystem.
            // Its foreign currency and rate are cleared so it posts in local currency, and the
            // caller's object is left as it was.
            ISAPIGeneralAccountingEvent closedYearEvt = ((ISAPIGeneralAccountingEvent)gae).Clone();
            closedYearEvt.IsFinanciallyEditable = false;
            closedYearEvt.IsFinanciallyDeletable = false;
            closedYearEvt.IsSystem = true;
            closedYearEvt.ForeignCurrencyId = null;
            closedYearEvt.ForeignCurrencyCode = null;
            closedYearEvt.CurrencyExchangeRate = null;

            // The event is inserted first. Its journal transaction is then built from the cloned
            // event, linked to it and posted through PostRetainedEarnings.
            InsertItemToRepository(uow, closedYearEvt);

            ISAPIJournalTransaction journalTransaction = CreateJournalTransaction(closedYearEvt);
            journalTransaction.BusinessEvent = closedYearEvt;
            JournalServiceInstance.PostRetainedEarnings(uow, journalTransaction);

            return closedYearEvt;
        }

        /// <summary>
        /// Update the GeneralAccountingEvent of type End Of year adjustment.
        /// </summary>
        public IGeneralAccountingEvent UpdateEndOfYearAdjustment(IDataSession dataSession, IGeneralAccountingEvent gae)
        {
            // Works on a clone stripped of foreign currency, so the caller's object is left
            // unchanged.
            var uow = (IUnitOfWork)dataSession;
            var evt = ((ISAPIGeneralAccountingEvent)gae).Clone();
            evt.ForeignCurrencyId = null;
            evt.ForeignCurrencyCode = null;
            evt.CurrencyExchangeRate = null;
            OnBeforeUpdateValidation(uow, evt);
            var validationResults = PerformUpdateValidation(uow, evt).ToList();
            // Validation follows the same rules as posting: results that CanIgnoreErrorsForEofy
            // cannot accept are thrown.
            if (!CanIgnoreErrorsForEofy(validationResults))
            {
                throw new HuxleyValidationException(validationResults);
            }
            // Already validated above, so it is saved without running validation again.
            IGeneralAccountingEvent processedEvent = UpdateItemWithNoValidation(uow, evt);

            // The after-update hook receives the saved event returned by the update, not the
            // clone.
            OnAfterItemsUpdateSubmitted(new IGeneralAccountingEvent[] { processedEvent });
            return processedEvent;
        }

        public IEnumerable<ISAPIGeneralAccountingEvent> GetEndOfYearAdjustmentTransactions(IDataSession uow, DateTime startingDate, params string[] memos)
        {
            // Passes the starting date and the memos straight to the repository query.
            return GeneralAccountingEventRepository.GetEndOfYearAdjustmentTransactions((IUnitOfWork)uow, startingDate, memos);
        }

        protected override IJournalTransaction InsertJournalTransaction(IDataSession dataSession,
            IGeneralAccountingEvent accountingEvent,
            ISAPIJournalTransaction journalTransaction,
            IList<ISAPIJournalTransaction> deletedTransactions,
            bool postToAccounts)
        {
            // IsSystem events, such as end-of-year adjustments, bypass the base insert and allow a
            // transaction whose total is zero.
            if (((ISAPIGeneralAccountingEvent)accountingEvent).IsSystem)
                return JournalServiceInstance.InsertTransaction(dataSession, journalTransaction, postToAccounts, deletedTransactions, allowZeroTotal: true);

            return base.InsertJournalTransaction(dataSession, accountingEvent, journalTransaction, deletedTransactions, postToAccounts);
        }

        /// <summary>
        /// Only concrete GeneralAccountingEventLine lines take part. Debit lines and credit lines
        /// are passed to the helper as separate groups, each with the event.
        /// </summary>
        public void DistributeRemainders(IGeneralAccountingEvent evt)
        {
            var lines = evt.Lines.OfType<GeneralAccountingEventLine>();

            DistributeRemainderHelper.DistributeRemainders(lines.Where(x => !x.IsCredit), evt);
            DistributeRemainderHelper.DistributeRemainders(lines.Where(x => x.IsCredit), evt);
        }
    }
}
