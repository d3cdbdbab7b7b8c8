/*
 * Manages cash receipt events on top of a generic transfer-event base class. It hands out new,
 * authorized lines of each receipt line type, numbers receipts from the cash receipt identifier
 * sequence, and hooks into the base insert, update and delete steps. On insert it distributes
 * remainders, defaults the source and writes a contact log. It also marks the events referenced by
 * its bank deposit lines as deposited and recomputes their editability, and for a receipt made
 * from a template it saves the template and reschedules the template's recurring schedules. Delete
 * undoes the deposit marks, drops reversal references and passes the deleted number to the
 * sequence service. The tax methods attach a tax transaction to one line in tax-exclusive or
 * tax-inclusive form and then, unless told not to, recompute the tax on the later taxed lines,
 * because lines are stored tax exclusive and the tax service sees all lines at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.HuxleyFramework;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.Reporting;
using VALNEVIK.Huxley.API.Services.Synchronising.Subscription;
using VALNEVIK.Huxley.API.UserContextInformation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Collections;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Events;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Extensions;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.ServiceServices.Synchronising;
using VALNEVIK.Huxley.BusinessLayer.ServiceServices.Synchronising.API.Subscription;
using VALNEVIK.Huxley.BusinessLayer.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Data.API;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.DataAccessLayer.DataMapping;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.Synchronising.API.Subscription;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Events;
using VALNEVIK.Huxley.Services.API.Queries;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework.Core;
using VALNEVIK.Huxley.ValidationFramework.Framework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Cash receipt specialisation of the transfer-event service; most members override base hooks
    /// that the base class calls during preview, insert, update and delete. Services and the cash
    /// receipt repository are looked up through the company file at each use rather than held in
    /// fields.
    /// </summary>
    [RegisterProfiledType(typeof (ICashReceiptService))]
    [EndpointContractAttribute(typeof(IIntCashReceiptEventService))]
    public class CashReceiptService : BaseTransferEventManagementService<ICashReceiptEvent, ISAPICashReceiptEvent>,
        ISAPICashReceiptEventService, ICashReceiptServiceLocalTax
    {
        #region Constructors

        /// <summary>
        /// The company file given here is the source of every service, repository and data session
        /// used below.
        /// </summary>
        public CashReceiptService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }
        #endregion

        /// <summary>
        /// Result holder for a receive-money process: the id of the updated receipt when there is
        /// one, the EventId of the last event created, and the validation results gathered on the
        /// way.
        /// </summary>
        public class ReceiveMoneyProcessReturn
        {
            public ReceiveMoneyProcessReturn()
            {
                // Starts as an empty sequence rather than null, so a caller can enumerate
                // ValidationResults without a null check even when nothing set it.
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public int? UpdatedCashReceiptId { get; set; }
            public string LastCreatedEventId { get; set; }
            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

        #region GetNewLine

        /// <summary>
        /// Each GetNew*Line method calls Authorize before it touches the repository and then
        /// returns a new line of the matching type from the cash receipt repository; nothing is
        /// saved until the line is added to an event and that event is inserted or updated.
        /// </summary>
        public ICashReceiptEventLine GetNewLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewLine();
        }

        public ICashReceiptEventFinanceChargeLine GetNewFinanceChargeLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewFinanceChargeLine();
        }

        public ICashReceiptEventAdjustmentLine GetNewAdjustmentLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewAdjustmentLine();
        }

        /// <summary>
        /// The bank deposit line factories from here down each produce a line that carries the id
        /// of one other event; UpdateBankDepositRelatedEvents reads that id per line type when the
        /// receipt is inserted or deleted.
        /// </summary>
        public ICashReceiptEventBankDepositFromCashReceiptLine GetNewBankDepositFromCashReceiptLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromCashReceiptLine();
        }

        public ICashReceiptEventBankDepositFromCashPaymentLine GetNewBankDepositFromCashPaymentLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromCashPaymentLine();
        }

        public ICashReceiptEventBankDepositFromSaleLine GetNewBankDepositFromSaleLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromSaleLine();
        }

        public ICashReceiptEventBankDepositFromPurchaseLine GetNewBankDepositFromPurchaseLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromPurchaseLine();
        }

        public ICashReceiptEventBankDepositFromGeneralAccountingLine GetNewBankDepositFromGeneralAccountingLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromGeneralAccountingLine();
        }

        public ICashReceiptEventBankDepositFromBuildItemLine GetNewBankDepositFromBuildItemLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromBuildItemLine();
        }

        public ICashReceiptEventBankDepositFromInventoryAdjustmentLine GetNewBankDepositFromInventoryAdjustmentLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromInventoryAdjustmentLine();
        }

        public ICashReceiptEventBankDepositFromReceivePaymentLine GetNewBankDepositFromReceivePaymentLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromReceivePaymentLine();
        }

        public ICashReceiptEventBankDepositFromPayRefundLine GetNewBankDepositFromPayRefundLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromPayRefundLine();
        }

        public ICashReceiptEventBankDepositFromPayBillLine GetNewBankDepositFromPayBillLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromPayBillLine();
        }

        public ICashReceiptEventBankDepositFromReceiveRefundLine GetNewBankDepositFromReceiveRefundLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromReceiveRefundLine();
        }

        public ICashReceiptEventBankDepositFromTransferMoneyLine GetNewBankDepositFromTransferMoneyLine()
        {
            Authorize();
            return CashReceiptEventRepository.GetNewBankDepositFromTransferMoneyLine();
        }

        #endregion

        #region GetNextEventId

        /// <summary>
        /// Reads the next formatted cash receipt number inside a short-lived unit of work. It calls
        /// GetNextFormattedValue, not the IncrementAndReturnFormattedValue call that the private
        /// overload below uses when a receipt is saved.
        /// </summary>
        public string GetNextEventId()
        {
            // The unit of work exists only for this read and is disposed as soon as the formatted
            // value is returned.
            using (var store = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                    .GetNextFormattedValue(store, IdentifierSequenceEventType.CashReceipt);
            }
        }

        /// <summary>
        /// Assigns a number from the cash receipt sequence only when the event has no EventId yet,
        /// and does it through the caller's data session, so the increment belongs to the same
        /// session as the save.
        /// </summary>
        private void GetNextEventId(IDataSession ds, ICashReceiptEvent item)
        {
            var identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            // An EventId that is already set, whether typed by the user or kept from an earlier
            // save, is left alone and consumes no sequence number.
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.CashReceipt);
        }

        #endregion

        #region override EventManagementService methods

        /// <summary>
        /// Runs before update validation, so an event saved without an EventId gets one from the
        /// sequence before it is validated.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, ICashReceiptEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Same numbering step on insert; a new receipt with an empty EventId is numbered here,
        /// before validation and before OnInsertEvent.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, ICashReceiptEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Returns a fresh value object; unlike the line factories it neither calls Authorize nor
        /// uses the repository.
        /// </summary>
        public IPaymentDetails GetNewPaymentDetails()
        {
            return new PaymentDetailsVO();
        }

        #endregion

        #region Implementation methods

        #region Helper methods

        ///<summary>
        /// See <see cref="BusinessObjectService{TEntity}.HasItemsReferenceJobId(IDataSession, int)"/>.
        ///</summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            // Only the count from the repository is used; any count above zero means the job is
            // referenced.
            return CashReceiptEventRepository.GetCashReceiptByJobIdCount(ds, jobId) > 0;
        }

        ///<summary>
        /// See <see cref="BaseTransferEventManagementService{TBaseTransferEventBase,TIBaseTransferEvent}.GetEventByTaxCodeId"/>
        ///</summary>
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            // Lookup by tax code is delegated entirely to the cash receipt repository.
            return CashReceiptEventRepository.GetCashReceiptByTaxCodeId(ds, taxCodeId);
        }

        public IEnumerable<ISAPICashReceiptEvent> GetCashReceiptEventByPaymentMethodId(IDataSession ds, int paymentMethodId)
        {
            return CashReceiptEventRepository.GetCashReceiptByPaymentMethodId(ds, paymentMethodId);
        }

        /// <summary>
        /// The whole id list is passed to the repository in one call rather than queried id by id.
        /// </summary>
        public IEnumerable<ISAPICashReceiptEvent> GetCashReceiptEventsByPayRefundIds(IDataSession dataSession, IEnumerable<int> payRefundIds)
        {
            return CashReceiptEventRepository.GetCashReceiptsByPayRefundIds(dataSession, payRefundIds);
        }

        ///<summary>
        /// See <see cref="BusinessObjectService{TEntity}.HasItemsReferenceCategoryId(IDataSession, int)"/>.  
        ///</summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            // Builds a query with a single category criterion and asks only for a count;
            // GetEventsReferenceCategoryId below builds the same query but loads the events.
            var specification = new CashReceiptEventQuery();
            specification.Add(new CashReceiptCategoryIdCriterion(categoryId));
            return Repository.GetItemCount(ds, specification) > 0;
        }

        #endregion

        #region Subscription Preview Methods
        /// Returns a Collection of Transactions for a CashReceipt
        /// Preview is done using a clone of the event and not the original for distributing remainders
        /// IE: Main TotalAmount, Apply-To-Sale total or any future totals which the lines might distribute remainders to.
        public override IEnumerable<IJournalTransaction> PreviewEvent(ICashReceiptEvent item)
        {
            // Reversal events are previewed as they are, with no remainder distribution, which
            // matches OnInsertEvent skipping distribution for reversals.
            var cashReceiptEvent = item;
            
            if (!item.IsReversal)
            {
                // Clone requires the ISAPI interface, so an item that does not implement it fails
                // here with an InvalidCastException; the caller's event is never modified by the
                // distribution that follows.
                cashReceiptEvent = ((ISAPICashReceiptEvent)item).Clone();
                DistributeRemainderHelper.DistributeRemainders(cashReceiptEvent.Lines.OfType<CashReceiptEventLineBase>(), cashReceiptEvent);
            }
            return base.PreviewEvent(cashReceiptEvent);
        }

        /// <summary>
        /// A cash receipt always previews as exactly one journal transaction, built by
        /// CreateJournalTransaction below.
        /// </summary>
        protected override IEnumerable<IJournalTransaction> PreviewJournal(ICashReceiptEvent cashReceiptEvent)
        {
            return
                new List<IJournalTransaction>
                    {
                        CreateJournalTransaction(cashReceiptEvent)
                    };
        }

        /// <summary>
        /// Creates a Huxley Journal Transaction from the Cash Receipt
        /// </summary>
        /// <param name="cashReceiptEvent"> the cash receipt</param>
        /// <returns> the Huxley Journal Transaction</returns>
        protected override ISAPIJournalTransaction CreateJournalTransaction(ICashReceiptEvent cashReceiptEvent)
        {
            // Every line that implements IFinanceLine feeds the journal under the Receipt source
            // journal type; lines of other kinds are filtered out by OfType. The two false flags
            // are passed through to the base overload as they are.
            var transaction = CreateJournalTransaction(
                cashReceiptEvent,
                SourceJournalType.Receipt,
                cashReceiptEvent.Lines.OfType<IFinanceLine>(), false, false
                );
            // The 13th-period flag is copied from the event after the base builder returns, so it
            // overrides whatever the base builder set.
            transaction.Is13Period = cashReceiptEvent.DateOccurredIs13Period;
            return transaction;
        }

        /// <summary>
        /// Set JournalLine Count/UnitCount values
        /// </summary>
        protected override void SetUnitCountInJournalLine(IJournalLine journalLine, IFinanceLine financeLine)
        {
            // The base class sets the counts first. Only cash receipt lines then get their own
            // UnitCount; other finance lines keep the base value.
            base.SetUnitCountInJournalLine(journalLine, financeLine);
            var cashReceiptLine = financeLine as ISAPICashReceiptEventLine;
            if (cashReceiptLine != null)
                journalLine.UnitCount = cashReceiptLine.UnitCount;
        }

        #endregion

        #region Repositories
        /// <summary>
        /// Fetched from the repository factory and cast on every access; nothing is cached, so each
        /// use sees the factory's current repository.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        #endregion

        /// <summary>
        /// Builds a reversal from a repository duplicate of the original. Reverse() is applied, the
        /// copy is linked back through ReversedCashReceiptEventId, and IsDeposited is cleared so
        /// the reversal starts out undeposited whatever the original's state.
        /// </summary>
        public override ICashReceiptEvent GetReversal(ICashReceiptEvent originalEvent)
        {
            var reversal = CashReceiptEventRepository.GetDuplicateItem((ISAPICashReceiptEvent)originalEvent);
            reversal.Reverse();
            reversal.ReversedCashReceiptEventId = originalEvent.Id;
            reversal.IsDeposited = false;

            return reversal;
        }

        /// <summary>
        /// Walks the receipt's bank deposit lines and, for each, loads the referenced event through
        /// that event's own service, sets its IsDeposited flag and recomputes its editability.
        /// OnInsertEvent calls this with (true, false) and OnDeleteEvent with (false, true).
        /// </summary>
        private void UpdateBankDepositRelatedEvents(IDataSession ds, ICashReceiptEvent evt, bool? isIncludedInBankDeposit, bool isDeleteAction)
        {
            // The reversal state is read once and captured by every update lambda built in the
            // loop.
            var isEvtReversal = evt.IsReversal;
            
            // Returns false only when the action is a delete or the receipt is a reversal and the
            // referenced event is currently deposited; otherwise it returns true. For example,
            // inserting a normal receipt gives true, deleting one whose referenced event has
            // IsDeposited true gives false, and a referenced IsDeposited of null or false gives
            // true in every case.
            Func<bool, bool?, bool> isDeposited =
                (evIsReversal, originalTransactionIsDeposited) =>
                !(isDeleteAction || evIsReversal) || !originalTransactionIsDeposited.HasValue ||
                !originalTransactionIsDeposited.Value;

            
            // OfType keeps only bank deposit lines. A line of a bank deposit type that matches
            // none of the branches below is skipped without any update.
            foreach (var line in evt.Lines.OfType<ICashReceiptEventBankDepositLine>())
            {
                // Each branch reads the id property specific to its line type and picks the public
                // service interface, the ISAPI service interface and the event interfaces for that
                // kind of event; the lambda body is identical in every branch.
                if (line is ICashReceiptEventBankDepositFromCashReceiptLine)
                {
                    // The as cast follows an is check on the same line, so it cannot yield null
                    // here.
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromCashReceiptLine).CashReceiptEventId;
                    // The first generic argument is used to create the service and the second to
                    // load the event and recompute its editability; the last is the type the
                    // loaded event must have for any update to happen.
                    UpdateBankDepositLineEvent<ICashReceiptService, ISAPICashReceiptEventService, ICashReceiptEvent, ISAPICashReceiptEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromCashPaymentLine)
                {
                    // A receipt's bank deposit can also take money recorded by a cash payment
                    // event, which is loaded and updated through the cash payment service.
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromCashPaymentLine).CashPaymentEventId;
                    UpdateBankDepositLineEvent<ICashPaymentService, ISAPICashPaymentEventService, ICashPaymentEvent, ISAPICashPaymentEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromSaleLine)
                {
                    // Sale events referenced by a deposit line are updated through the sale event
                    // service with the same IsDeposited rule.
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromSaleLine).SaleEventId;
                    UpdateBankDepositLineEvent<ISaleEventService, ISAPISaleEventService, ISaleEvent, ISAPISaleEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromPurchaseLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromPurchaseLine).PurchaseEventId;
                    UpdateBankDepositLineEvent<IPurchaseEventService, ISAPIPurchaseEventService, IPurchaseEvent, ISAPIPurchaseEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                        {
                            originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                        }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromGeneralAccountingLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromGeneralAccountingLine).GeneralAccountingEventId;
                    UpdateBankDepositLineEvent<IGeneralAccountingService, ISAPIGeneralAccountingEventService, IGeneralAccountingEvent, ISAPIGeneralAccountingEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromBuildItemLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromBuildItemLine).BuildItemEventId;
                    UpdateBankDepositLineEvent<IBuildItemEventService, ISAPIBuildItemEventService, IBuildItemEvent, ISAPIBuildItemEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromInventoryAdjustmentLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromInventoryAdjustmentLine).InventoryAdjustmentEventId;
                    UpdateBankDepositLineEvent<IInventoryAdjustmentEventService, ISAPIInventoryAdjustmentEventService, IInventoryAdjustmentEvent, ISAPIInventoryAdjustmentEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromReceivePaymentLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromReceivePaymentLine).ReceivePaymentEventId;
                    // Receive-payment events follow the same path; only the id property and the
                    // service pair differ from the other branches.
                    UpdateBankDepositLineEvent<IReceivePaymentEventService, ISAPIReceivePaymentEventService, IReceivePaymentEvent, ISAPIReceivePaymentEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromPayRefundLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromPayRefundLine).PayRefundEventId;
                    UpdateBankDepositLineEvent<IPayRefundEventService, ISAPIPayRefundEventService, IPayRefundEvent, ISAPIPayRefundEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromPayBillLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromPayBillLine).PayBillEventId;
                    UpdateBankDepositLineEvent<IPayBillEventService, ISAPIPayBillEventService, IPayBillEvent, ISAPIPayBillEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromReceiveRefundLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromReceiveRefundLine).ReceiveRefundEventId;
                    UpdateBankDepositLineEvent<IReceiveRefundEventService, ISAPIReceiveRefundEventService, IReceiveRefundEvent, ISAPIReceiveRefundEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
                else if (line is ICashReceiptEventBankDepositFromTransferMoneyLine)
                {
                    int referencedEventId = (line as ICashReceiptEventBankDepositFromTransferMoneyLine).TransferMoneyEventId;
                    // Transfer-money is the last branch; a bank deposit line of any type not
                    // tested above falls through the chain untouched.
                    UpdateBankDepositLineEvent<ITransferMoneyEventService, ISAPITransferMoneyEventService, ITransferMoneyEvent, ISAPITransferMoneyEvent>(ds, referencedEventId, isIncludedInBankDeposit,
                        (originalEvent) =>
                            {
                                originalEvent.IsDeposited = isDeposited(isEvtReversal, originalEvent.IsDeposited);
                            }
                    );
                }
            }
        }

        /// <summary>
        /// Loads one referenced event and, when it has the expected ISAPI event type, recomputes
        /// its editability, marks it not financially deletable, applies updateCode and writes it
        /// back through its repository in the caller's data session.
        /// </summary>
        private void UpdateBankDepositLineEvent<TIService, TISAPIService, TIEvent, TISAPIEvent> (IDataSession ds, int originalEventId, bool? isIncludedInBankDeposit, Action<TISAPIEvent> updateCode)
            where TIService : class, IEventService<TIEvent>
            where TISAPIService : class, ISAPIEventManagementService<TIEvent>, TIService
            where TIEvent : class, IBusinessEventBase
            where TISAPIEvent : class, ISAPIBusinessEvent
        {
            // CreateService returns the public interface, and the constraint TISAPIService :
            // TIService lets this cast compile; a service that does not implement the ISAPI
            // interface fails with InvalidCastException at run time.
            var originalEventService = (TISAPIService)CompanyFile.Application.CreateService<TIService>(CompanyFile);
            var originalGenericEvent = originalEventService.GetItemById(ds, originalEventId);
            var originalEvent = originalGenericEvent as TISAPIEvent;
            // A missing event, or one of another type, is skipped without error, so a stale id on
            // a deposit line does not stop the receipt's save.
            if (originalEvent != null)
            {
                // establish move, existing event changes maybe
                originalEvent.IsFinanciallyEditable =
                    originalEventService.EstablishIsFinanciallyEditable(ds, originalGenericEvent, isIncludedInBankDeposit);
                // Set to false on both insert and delete paths. The editability above gets true on
                // insert, which a cash receipt's EstablishIsFinanciallyEditable turns into not
                // editable, and false on delete, which skips its repository lookup.
                originalEvent.IsFinanciallyDeletable = false;
                // updateCode changes IsDeposited on the loaded object, and the single Update call
                // then persists that flag together with both editability flags.
                var repo = CompanyFile.RepositoryFactory.GetRepository<TISAPIEvent>();
                updateCode(originalEvent);
                repo.Update(ds, originalEvent);
            }
        }
        #endregion

        #region BaseTransferEventManagementService overrides
        /// <summary>
        /// Order matters here: remainders and the default source are set before the base insert so
        /// they are on the event when it is saved, and the contact log and deposit updates run
        /// after it.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, ICashReceiptEvent eventToInsert)
        {
            //only the main cash receipt event line gets distributed the remainder of the main event amount
            if (!eventToInsert.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(eventToInsert.Lines.OfType<CashReceiptEventLineBase>(), eventToInsert);
            }

            // By default, set the TransactionSourceOption to Register
            if (eventToInsert.CashReceiptEventSource == null || eventToInsert.CashReceiptEventSource == 0)
                eventToInsert.CashReceiptEventSource = TransactionSourceOption.Register;

            // By this point OnBeforeInsertValidation has already given the event an EventId, which
            // the contact log note below uses.
            base.OnInsertEvent(ds, eventToInsert);
            // Writes a contact log only if the receipt has a card and the company preference is
            // on; see AddContactLogForEveryDeposit.
            this.AddContactLogForEveryDeposit(ds, eventToInsert);

            // On insert, each referenced event is marked deposited and its editability is checked
            // against the deposit state passed here: it is now included in a bank deposit.
            UpdateBankDepositRelatedEvents(ds, eventToInsert, true, false);

            // Save a copy of this cash receipt event as a template and
            // reschedules the recurring schedules based on the next execution date
            if (eventToInsert.SourceTemplateId.HasValue)
            {
                // Only receipts created from a template reach this block; the receipt itself is
                // saved back into its template through the template service.
                var cashReceiptEventTemplateService = 
                    (ISAPICashReceiptEventTemplateService) base.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile);
                cashReceiptEventTemplateService.Save2Template(ds, (ISAPICashReceiptEvent)eventToInsert);

                // Get the recurring schedules associated with this template
                // And then reschedule them
                var templateId = eventToInsert.SourceTemplateId.Value;
                // The template action service knows which recurring schedules use the template;
                // their ids drive the reschedule below.
                var createCashReceiptEventFromTemplateActionService =
                    (ISAPICreateCashReceiptEventFromTemplateActionService)
                    base.Application.CreateService<ICreateCashReceiptEventFromTemplateActionService>(CompanyFile);
                var recurringScheduleIds =
                    createCashReceiptEventFromTemplateActionService.GetSchedulesByTemplateId(ds, templateId);
                var periodicScheduleService =
                    (ISAPIPeriodicScheduleService)base.Application.CreateService<IPeriodicScheduleService>(CompanyFile);
                // Each schedule is rescheduled from the inserted receipt's DateOccurred, all
                // within the same data session as the insert.
                periodicScheduleService.Reschedule(ds, recurringScheduleIds, eventToInsert.DateOccurred);
            }
        }

        /// <summary>
        /// Unlike OnInsertEvent there is no IsReversal check here, so remainders are redistributed
        /// on every update before the base update saves the event.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, ICashReceiptEvent eventToUpdate)
        {
            // If the Exchange rate unit changes, the lines will totals will have their remainders distributed
            // the effect of which should be saved
            DistributeRemainderHelper.DistributeRemainders(eventToUpdate.Lines.OfType<CashReceiptEventLineBase>(), eventToUpdate);
            base.OnUpdateEvent(ds, eventToUpdate);

            // The contact log call runs on every update as well as on insert, so each qualifying
            // save inserts a new log entry.
            AddContactLogForEveryDeposit(ds, eventToUpdate);
        }

        /// <summary>
        /// Adds one contact log entry to the receipt's card, dated at the receipt's DateOccurred,
        /// noting the total received and the receipt number. It returns early when there is no card
        /// or when the AutoLogForDeposits preference is off.
        /// </summary>
        private void AddContactLogForEveryDeposit(IDataSession ds, ICashReceiptEvent cashReceiptEvent)
        {
            //no need to add a contact log if there isn't one
            if (cashReceiptEvent.CardId == null)
            {
                return;
            }

            // Preferences are read on each call, so changing AutoLogForDeposits takes effect on
            // the next save.
            var preferences = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile)
                .GetPreferences();
            if (!preferences.AutoLogForDeposits)
            {
                return;
            }

            var contactLogService = 
                CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
            var contactLog = 
                contactLogService.GetNewItem(ds, cashReceiptEvent.CardId.Value);

            contactLog.ContactDate = cashReceiptEvent.DateOccurred;

            // Lines are stored tax exclusive, so the tax is added back to give the amount
            // received; an Amount of 100.00 with an EffectiveTaxAmount of 10.00 gives 110.00.
            var totalReceived = cashReceiptEvent.Amount.Value
                + cashReceiptEvent.EffectiveTaxAmount.Value;

            // The "C" format uses the current thread culture's currency symbol and layout, not the
            // receipt's foreign currency.
            var totalReceivedString = totalReceived.ToString("C");

            // The note reads "Received ", then the formatted total, then "; ID No. " and the
            // receipt's EventId.
            contactLog.Notes =
                string.Format(@"Received {0}; ID No. {1}",
                              totalReceivedString,
                              cashReceiptEvent.EventId);

            contactLogService.InsertItem(ds, contactLog, true);
        }

        /// <summary>
        /// The base delete runs first, then the referenced deposit events are released, the
        /// reversal links are removed and the sequence is adjusted, all in the caller's data
        /// session.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, ICashReceiptEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            // isIncludedInBankDeposit false recomputes editability as if the money were no longer
            // deposited, and isDeleteAction true makes the IsDeposited rule clear the flag
            // wherever it was true.
            UpdateBankDepositRelatedEvents(ds, eventToDelete, false, true);

            // REMOVE REVERSAL REFERENCED EVENT
            RemoveReversalReferenceToEvent(ds, eventToDelete);
            // The deleted EventId is passed to SetSequenceValueIfEqualsLastNumber, so the cash
            // receipt sequence is only touched when that number matches the sequence's last value.
            CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).SetSequenceValueIfEqualsLastNumber(
                ds, IdentifierSequenceEventType.CashReceipt,
                eventToDelete.EventId);
        }

        /// <summary>
        /// The repository removes references to this event's Id held by other receipts, so no
        /// reversal keeps pointing at a deleted receipt.
        /// </summary>
        private void RemoveReversalReferenceToEvent(IDataSession ds, ICashReceiptEvent eventToDelete)
        {
            CashReceiptEventRepository.RemoveReversalReferenceToEvent(ds, eventToDelete.Id);
        }
        

        /// <summary>
        /// Clears the job only on lines whose JobId equals the given id; lines with another job or
        /// none keep theirs. Each affected receipt is then saved once.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var cashReceiptEvents = CashReceiptEventRepository.GetCashReceiptByJobId(ds, jobId);
            foreach (var cashReceiptEvent in cashReceiptEvents)
            {
                var lines = cashReceiptEvent.Lines;
                foreach (var line in lines)
                {
                    if (line.JobId == jobId)
                        line.JobId = null;
                }
                // Saved through UpdateItemWithNoValidation, so validation rules do not run for
                // this change.
                UpdateItemWithNoValidation(ds, cashReceiptEvent); // Update
            }
        }

        /// <summary>
        /// Same single-criterion query as HasEventsReferenceCategoryId, but returns the matching
        /// events instead of counting them.
        /// </summary>
        private IEnumerable<ISAPICashReceiptEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var specification = new CashReceiptEventQuery();
            specification.Add(new CashReceiptCategoryIdCriterion(categoryId));
            return Repository.GetItems(ds, specification);
        }

        /// <summary>
        /// The category sits on the receipt header, not on lines, so one assignment per receipt
        /// removes the reference before it is saved without validation.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var cashReceiptEvents = GetEventsReferenceCategoryId(ds, categoryId);
            foreach (var cashReceiptEvent in cashReceiptEvents)
            {
                cashReceiptEvent.CategoryId = null;
                UpdateItemWithNoValidation(ds, cashReceiptEvent); // Update
            }
        }
        
        /// <summary>
        /// Loads the receipt, adds the amount to PaidToDate and saves it through validation, so the
        /// change goes in only if the receipt still validates. For example, PaidToDate 50.00 with
        /// amount 20.00 becomes 70.00; a negative amount lowers it.
        /// </summary>
        public void AddAllocationAmount(IDataSession dataSession, int cashReceiptEventId, decimal amount)
        {
            var cashReceiptEvent = (ISAPICashReceiptEvent)GetItemById(dataSession, cashReceiptEventId);
            cashReceiptEvent.PaidToDate.Value += amount;
            ValidateAndUpdateItem(dataSession, cashReceiptEvent);
        }
        
        /// <summary>
        /// Runs the checks in order, and the first failure returns false: the base checks, then
        /// whether this receipt is itself a bank deposit, then deposit state. A known state passed
        /// in wins over the repository; only a null state triggers the repository query.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, ICashReceiptEvent evt, bool? isIncludedInBankDeposit)
        {
            // run explicit checks
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            // check child of bank deposit
            if (((ISAPICashReceiptEvent)evt).IsBankDeposit)
                return false;

            // check if money has been deposited
            if (isIncludedInBankDeposit.HasValue)
            {
                // Only true blocks editing. An explicit false is taken as given without asking the
                // repository, which is how the delete path in UpdateBankDepositLineEvent gets a
                // receipt editable again.
                if (isIncludedInBankDeposit.Value)
                    return false;
            }
            else if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPICashReceiptEvent)evt))
                return false;

            // Reached only when every check above passed.
            return true;
        }

        /// <summary>
        /// After the base checks, a saved receipt that is included in a bank deposit cannot be
        /// deleted; a new receipt short-circuits before the repository query.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, ICashReceiptEvent evt)
        {
            // run explicit checks
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            // check existing event changes
            if (!evt.IsNew && CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPICashReceiptEvent)evt))
                return false;

            return true;
        }

        #endregion
       
        #region Tax Code - Methods

        /// <summary>
        /// Returns the position in lineData of the entry whose LineId equals lineNo, or -1 if none
        /// does. Because CreateLineDataList skips null lines, positions can differ from event
        /// indexes: lines [A, null, B] give LineIds 0 and 2, so lineNo 2 maps to position 1.
        /// </summary>
        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, l => l.LineId == lineNo);
        }

        /// <summary>
        /// Writes a line amount in the event's currency. For a foreign event the amount is the
        /// foreign value and the local value is derived by dividing by the exchange rate, or by 1
        /// when the rate is null, then rounding. Foreign 110 at rate 0.5 gives a local 220.00.
        /// </summary>
        private static void SetLineAmount(ICashReceiptEvent cashPaymentEvent, ICashReceiptEventLineBase line,
            decimal amount)
        {
            if (cashPaymentEvent.ForeignCurrencyId.HasValue)
            {
                line.AmountForeign = amount;
                line.Amount.Value = RoundingUtility.RoundLocalCurrency(amount / cashPaymentEvent.CurrencyExchangeRate.GetValueOrDefault(1));
            }
            else
                line.Amount.Value = amount;
        }

        /// <summary>
        /// Processes a line to apply a local tax code to a line
        /// Cash Receipt lines total is exclusive of tax.
        /// </summary>
        public ICashReceiptEvent SetTaxLocally(ICashReceiptEvent cashReceiptEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Tax-exclusive entry point that always reapportions the later lines.
            return this.SetTaxLocallyWithReapportion(cashReceiptEvent, lineIndex, taxCode, taxCodeMetaData, true);
        }

        /// <summary>
        /// Tax-exclusive path: the line's stored amount stays as it is and only its TaxTransaction
        /// is replaced or cleared, then later lines may be reapportioned. Adjustment lines are
        /// refused here.
        /// </summary>
        private ICashReceiptEvent SetTaxLocallyWithReapportion(ICashReceiptEvent cashReceiptEvent, int lineIndex,
            ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            CheckSetTaxParameters(cashReceiptEvent, lineIndex);
            var line = cashReceiptEvent.Lines.ElementAt(lineIndex);
            // Adjustment lines need the overload that takes a tax-inclusive amount, which builds
            // their transaction straight from the tax service.
            if (line is ICashReceiptEventAdjustmentLine)
            {
                throw new HuxleyApplicationException(ExceptionCodes.IllegalOperationException,
                                                "An adjustment line must use the other SetTax.");
            }
            // A null tax code removes the line's tax; the line amount is not changed.
            if(taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                // The data list is built from the current lines, including this line's old tax
                // transaction, and lineIndex is mapped to its position in that list before the
                // transaction is built.
                var lineNo = FindDataLineInEventLines(CreateLineDataList(cashReceiptEvent), lineIndex);
                var transaction = CreateTaxTransactionForLineTaxExclusive(
                    (ISAPICashReceiptEvent)cashReceiptEvent,
                    lineNo,
                    true,
                    (ISAPITaxCode)taxCode
                );

                // Reapportioning starts at the next line, so earlier lines are never recomputed;
                // with 3 lines and lineIndex 2 the check 2 + 1 < 3 fails and nothing more happens.
                line.TaxTransaction =
                    transaction;
            }
            //Note: Cash receipt lines are stored as tax exclusive.
            if (reapportionTaxes && (lineIndex + 1 < cashReceiptEvent.Lines.Count))
                ReapportionTaxes(cashReceiptEvent, lineIndex + 1, true, true, taxCodeMetaData);

            // The same event instance is returned after being changed in place.
            return cashReceiptEvent;
        }

        /// <summary>
        /// Processes a line to apply a local tax code to a line
        /// Cash Receipt lines total is exclusive of tax.
        /// </summary>
        public ICashReceiptEvent SetTaxLocally(ICashReceiptEvent cashReceiptEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Tax-inclusive entry point that always reapportions the later lines.
            return this.SetTaxLocallyWithReapportion(cashReceiptEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
        }

        /// <summary>
        /// Tax-inclusive path: the caller gives the gross amount, and for ordinary lines the stored
        /// net amount is derived from it after tax is worked out. Adjustment lines get a
        /// transaction straight from the tax service and never trigger reapportioning.
        /// </summary>
        private ICashReceiptEvent SetTaxLocallyWithReapportion(ICashReceiptEvent cashReceiptEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            // Read once so the net amount below subtracts the tax in the same currency as the
            // line's entered amount.
            bool isForeign = cashReceiptEvent.ForeignCurrencyId.HasValue;
            CheckSetTaxParameters(cashReceiptEvent, lineIndex);
            var line = cashReceiptEvent.Lines.ElementAt(lineIndex);
            if (line is ICashReceiptEventAdjustmentLine)
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    // With no tax, the whole inclusive amount becomes the line amount.
                    SetLineAmount(cashReceiptEvent, line, taxInclusiveAmount);
                }
                else
                {
                    // For an adjustment line with a tax code, only the transaction is set from the
                    // inclusive amount; the line amount is left as it was.
                    var companyFileTaxService = (ISAPITaxService)this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);
                    line.TaxTransaction =
                        companyFileTaxService.CreateTaxTransaction(
                            taxCode,
                            cashReceiptEvent.DateOccurred,
                            taxInclusiveAmount,
                            true, // isCollected
                            true,
                            null);
                }
            }
            else
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineAmount(cashReceiptEvent, line, taxInclusiveAmount);
                }
                else
                {
                    // Lines are mapped to data-list positions the same way as in the exclusive
                    // path.
                    var lineNo = FindDataLineInEventLines(CreateLineDataList(cashReceiptEvent), lineIndex);
                    var transaction = CreateTaxTransactionForLineTaxInclusive(
                        (ISAPICashReceiptEvent)cashReceiptEvent,
                        lineNo,
                        true,
                        (ISAPITaxCode)taxCode,
                        taxInclusiveAmount);

                    line.TaxTransaction =
                        transaction;
                    // Net is gross minus tax in the event's currency; 110 with an effective tax of
                    // 10 stores 100. The later lines are then reapportioned as tax inclusive.
                    SetLineAmount(cashReceiptEvent, line,
                        taxInclusiveAmount - (isForeign ? transaction.EffectiveTaxAmountForeign : transaction.EffectiveTaxAmount.Value));
                }

                //Note: Cash receipt lines are stored as tax exclusive.
                if (reapportionTaxes && (lineIndex + 1 < cashReceiptEvent.Lines.Count))
                    ReapportionTaxes(cashReceiptEvent, lineIndex + 1, false, true, taxCodeMetaData);
            }

            return cashReceiptEvent;
        }

        /// <summary>
        /// Processes a line to apply a tax code to a line
        /// Note: Cash receipt lines are stored as tax exclusive.
        /// </summary>
        public ICashReceiptEvent SetTax(
            ICashReceiptEvent aggregateEvent,
            int lineIndex,
            ITaxCode taxCode)
        {
            // A non-null tax code is re-read by Id from the tax code service, so the stored tax
            // code is used instead of the caller's object; null passes through and clears the
            // line's tax.
            if (taxCode != null)
                taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile)
                    .GetItemById(taxCode.Id);
            // No tax code metadata is passed, so later lines resolve their tax codes without a
            // lookup dictionary.
            return this.SetTaxLocally(aggregateEvent, lineIndex, taxCode, null);
        }

        /// <summary>
        /// Sets a Taxcode on the CashReceiptEventLine before validation is called (local tax code only)
        /// validation checks if taxcode is valid(registered via a local or a remote code)
        /// Cash receipt lines total tax inclusive
        /// </summary>
        public ICashReceiptEvent SetTax(
            ICashReceiptEvent aggregateEvent,
            int lineIndex,
            ITaxCode taxCode,
            decimal taxInclusiveAmount)
        {
            // Same reload of the tax code as the exclusive overload, followed by the tax-inclusive
            // path with no metadata.
            if (taxCode != null)
                taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile)
                    .GetItemById(taxCode.Id);
            return this.SetTaxLocally(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        /// <summary>
        /// Sets a Taxcode on the CashReceiptEventLine before validation is called
        /// validation checks if taxcode is valid (registered via a local or a remote code)
        ///  Cash receipt lines is tax inclusive
        /// </summary>
        public ICashReceiptEvent SetTax(
            ICashReceiptEvent aggregateEvent,
            int lineIndex,
            ITaxCode taxCode,
            decimal taxInclusiveAmount,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // This overload does not reload the tax code; the caller's object and metadata are
            // used as given.
            return this.SetTaxLocally(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData);
        }

        /// <summary>
        /// Accepts line indexes from 0 to Count - 1 only; with 3 lines both 3 and -1 throw.
        /// </summary>
        private static void CheckSetTaxParameters(ICashReceiptEvent cashReceiptEvent, int lineIndex)
        {
            if (cashReceiptEvent == null)
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNullException,
                                                "cashReceiptEvent is null");
            if (cashReceiptEvent.Lines == null)
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNullException,
                                                "line is null");
            if ((cashReceiptEvent.Lines.Count <= lineIndex) || (lineIndex < 0))
                throw new HuxleyApplicationException(ExceptionCodes.IllegalOperationException,
                                                "line is not in this cashReceiptEvent");
        }

        /// <summary>
        /// Creates a new transaction for this line. Does not add the transaction to the line.
        /// Cash receipt lines are tax exclusive
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPICashReceiptEvent cashReceiptEvent, int lineNo, bool isCollected, ISAPITaxCode taxCode)
        {
            // Builds the data list for all lines and lets the local tax service work out tax on
            // the line at position lineNo from its tax-exclusive amount; the result is not
            // attached to the line.
            CheckCreateTaxTransactionForLineParameters(lineNo, cashReceiptEvent, taxCode);

			List<LineData> lineData = CreateLineDataList(cashReceiptEvent);
			var companyFileTaxService = (ISAPITaxService)this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);
			var taxTransaction = companyFileTaxService.CreateTaxTransactionForLineTaxExclusive(
				lineData,
                lineNo,
                cashReceiptEvent.DateOccurred,
                isCollected,
                taxCode,
				cashReceiptEvent
            );

            return taxTransaction;
        }

        /// <summary>
        /// Creates a new transaction for this line. Does not add the transaction to the line.
        /// Cash receipt lines is tax exclusive
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPICashReceiptEvent cashReceiptEvent, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
        {
            // Same as the exclusive variant except that the tax service works from the supplied
            // gross amount rather than the line's stored amount.
            CheckCreateTaxTransactionForLineParameters(lineNo, cashReceiptEvent, taxCode);

			List<LineData> lineData = CreateLineDataList(cashReceiptEvent);
			var companyFileTaxService = (ISAPITaxService)this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);
			var taxTransaction = companyFileTaxService.CreateTaxTransactionForLineTaxInclusive(
				lineData,
                lineNo,
                cashReceiptEvent.DateOccurred,
                isCollected,
                taxCode,
                taxInclusiveAmount,
				cashReceiptEvent
            );

            return taxTransaction;
        }

        /// <summary>
        /// Requires lineNo to be no more than the last line index, so with 3 lines a lineNo of 3
        /// throws ArgumentException; a null tax code throws ArgumentNullException.
        /// </summary>
        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, ICashReceiptEvent cashReceiptEvent, ISAPITaxCode taxCode)
        {
            if ((lineNo) > (cashReceiptEvent.Lines.Count - 1))
                throw new ArgumentException("Invalid line number");

            if (cashReceiptEvent == null)
                throw new ArgumentNullException("cashReceiptEvent");

            if (taxCode == null)
                throw new ArgumentNullException("taxCode");
        }

        /// <summary>
        /// Produces one LineData per non-null line, carrying the line's foreign amount (0 when
        /// missing) for a foreign event and its local amount otherwise.
        /// </summary>
        private static List<LineData> CreateLineDataList(ICashReceiptEvent cashReceiptEvent)
        {
            var lineDataList = new List<LineData>();
            var index = 0;
            foreach (var line in cashReceiptEvent.Lines)
            {
                if (line != null)
                {
                    var lineData = CreateLineData(line, index,
                        cashReceiptEvent.ForeignCurrencyId.HasValue ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value);
                    if (lineData != null)
                        lineDataList.Add(lineData);
                }
                // The counter advances for null lines too, so each LineId stays equal to the
                // line's position in the event even when entries are skipped.
                index++;
            }
            return lineDataList;
        }

		/// <summary>
		/// Unit count defaults to 1 and is taken from the line only for inventory-based lines; a
		/// missing account becomes 0. The line's current tax transaction is carried along so the
		/// tax service sees existing tax.
		/// </summary>
		private static LineData CreateLineData(ICashReceiptEventLineBase line, int lineIndex, decimal amount)
		{
			var unitCount = 1.0m;
			if (line is IInventoryBasedEventLine)
				unitCount = ((IInventoryBasedEventLine) line).UnitCount;

			return new
				LineData(lineIndex, line.AccountId.GetValueOrDefault(0), amount, unitCount, line.TaxTransaction, false);
		}

        /// <summary>
        /// Recomputes tax from startingFromLineNumber to the last line. With 4 lines a start of 1
        /// visits 1, 2 and 3, and a start of 4 throws, since 4 + 1 &gt; 4. The callers only call
        /// this when lineIndex + 1 &lt; Count.
        /// </summary>
        private void ReapportionTaxes(ICashReceiptEvent cashReceiptEvent, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            if (startingFromLineNumber + 1 > cashReceiptEvent.Lines.Count || startingFromLineNumber < 0)
                throw new ArgumentException("Invalid line number");

            if (cashReceiptEvent == null)
                throw new ArgumentNullException("cashReceiptEvent");

            // One tax service instance is shared by every line recomputed in this pass.
            var taxService = (ISAPITaxService) this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);

            for (int i = startingFromLineNumber; i < cashReceiptEvent.Lines.Count; ++i)
            {
                // Null lines and lines without a tax transaction are skipped, so their amounts and
                // tax stay untouched.
                if (cashReceiptEvent.Lines[i] != null)
                {
                    var currentCashReceiptLine = cashReceiptEvent.Lines[i];
                    if (currentCashReceiptLine?.TaxTransaction != null) 
                        // if they now have tax codes, then we need to reapportion the amounts
                    {      
                        ReapportionTaxesForLine(cashReceiptEvent, currentCashReceiptLine, i, isTaxExclusive, isCollected, taxService,
                            taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes one line's tax against the whole event and updates its existing transaction
        /// in place. The data list is rebuilt on each call, so lines already adjusted earlier in
        /// the same ReapportionTaxes loop are seen with their new amounts.
        /// </summary>
        private void ReapportionTaxesForLine(ICashReceiptEvent cashReceiptEvent,
            ICashReceiptEventLineBase currentCashReceiptLine, int lineNumber, bool isTaxExclusive, bool isCollected,
            ISAPITaxService taxService, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Note the same information is in the lines of the OccurredEvent
            // if we calculate from the event information, we can still set the amount or amountForeign as appropriate
            bool isForeign = cashReceiptEvent.ForeignCurrencyId.HasValue; 

			var lineData = CreateLineDataList(cashReceiptEvent);
            var transaction = currentCashReceiptLine.TaxTransaction;
            var lineIndex = FindDataLineInEventLines(lineData, lineNumber);

            // Tax exclusive: the line's net amount is kept and only the tax is recomputed from it.
            if (isTaxExclusive)
            {
				var recalculated = taxService.CreateTaxTransactionForLineTaxExclusive(
					lineData,
                    lineIndex,
                    cashReceiptEvent.DateOccurred,
                    isCollected,
                    transaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData),
                    cashReceiptEvent);

                // Only the component amounts are copied into the line's existing transaction; the
                // recalculated transaction itself is discarded.
                CopyComponentAmounts(recalculated, transaction);
            }
            else
            {
                // Rebuilds the gross amount as the current net plus the current tax, recomputes
                // tax from that gross, then stores net as gross minus the new tax. Net 100 with
                // tax 10 gives gross 110, and a recomputed tax of 9.09 would leave net 100.91.
                decimal runningLineAmount = isForeign ? 
                    currentCashReceiptLine.AmountForeign.GetValueOrDefault() + currentCashReceiptLine.TaxTransaction.EffectiveTaxAmountForeign :
                    currentCashReceiptLine.Amount.Value + currentCashReceiptLine.TaxTransaction.EffectiveTaxAmount.Value;

                var recalculated = taxService.CreateTaxTransactionForLineTaxInclusive(
					lineData,
                    lineIndex,
                    cashReceiptEvent.DateOccurred,
                    isCollected,
                    transaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData), runningLineAmount,
                    cashReceiptEvent);

                //Note: Cash receipt lines are stored as tax exclusive, to the effective total amounts are set to the line is stored as tax exclusive
                CopyComponentAmounts(recalculated, transaction);
                // For a foreign event the foreign net is set first, and the local amount is
                // derived from it with the exchange rate (1 when null) and rounded, as
                // SetLineAmount does.
                if (isForeign)
                {
                    currentCashReceiptLine.AmountForeign = runningLineAmount - recalculated.EffectiveTaxAmountForeign;
                    currentCashReceiptLine.Amount.Value =
                        RoundingUtility.RoundLocalCurrency(currentCashReceiptLine.AmountForeign.GetValueOrDefault() / (cashReceiptEvent.CurrencyExchangeRate.GetValueOrDefault(1)));
                }
                else
                    currentCashReceiptLine.Amount.Value = runningLineAmount - recalculated.EffectiveTaxAmount.Value;
            }
        }

        //Cannot overwrite the tax transaction because its line Id is referenced in the summary screen filters
        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            // Each recalculated component must match exactly one existing component by TaxCodeId;
            // LINQ Single throws InvalidOperationException when there is none or more than one.
            // Only Amount and AmountForeign change.
            foreach (var component in taxTransaction.Component)
            {
                var currentComponent = component;
                var matchedComponent = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);
                if (matchedComponent.Amount.Value != component.Amount.Value)
                    matchedComponent.Amount.Value = component.Amount.Value;
                if (matchedComponent.AmountForeign != component.AmountForeign)
                    matchedComponent.AmountForeign = component.AmountForeign;
            }
        }
        #endregion

	    /// <summary>
	    /// Works inside the caller's data session; submitting the changes is left to the caller.
	    /// </summary>
	    public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
		{
            CashReceiptEventRepository.UpdateDocumentAction(ds, eventIds, documentActionPerformed);
		}

        /// <summary>
        /// Updates the document action for multiple events within an atomic unit of work.
        /// </summary>
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            // Opens a transaction scope and a summary data session. Complete is reached only after
            // SubmitChanges returns, so an exception in either step leaves the scope uncompleted.
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                using (var ds = CompanyFile.GetSummaryDataSession())
                {
                    UpdateDocumentAction(ds, ids, documentActionPerformed);
                    ds.SubmitChanges();
                }

                scope.Complete();
            }
        }
        /// <summary>
        /// Pairs event ids with receipt numbers by position; despite its name, ids holds the
        /// receipt numbers and events the event ids. The counts must match or an ArgumentException
        /// is thrown before any session is opened.
        /// </summary>
        public void UpdateReceiptAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> receiptNumbers)
        {
            var ids = receiptNumbers.ToList();
            var events = eventIds.ToList();

            if(ids.Count != events.Count)
                throw new ArgumentException("receiptNumbers count must match eventIds count.");

            using (var ds = CompanyFile.GetSummaryDataSession())
        {
                // Remembers the last position whose repository update returned true. With results
                // true, false, true, atIndex ends at 2 and the third receipt number is written to
                // the sequence.
                int? atIndex = null;
                // i and j always advance together, so each event is paired with the receipt number
                // at the same position.
                for (int i = 0, j = 0; i < events.Count; i++, j++)
                {
                    if (CashReceiptEventRepository.UpdateReceiptAlreadyPrinted(ds, events.ElementAt(i), ids.ElementAt(j)))
                        atIndex = i;
                }

                // When no update returned true the sequence is left unchanged.
                if (atIndex != null)
                {
                    CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                        .SetSequenceValue(ds, IdentifierSequenceEventType.CashReceipt, ids.ElementAt(atIndex.Value));
                }
                // All updates and the sequence change are submitted together through the one
                // summary session; unlike the UpdateDocumentAction overload above, no
                // HuxleyTransactionScope is opened.
                ds.SubmitChanges();
            }
        }

        /// <summary>
        /// Public tax-exclusive overload that lets the caller turn off reapportioning; passing
        /// false leaves every later line untouched.
        /// </summary>
        public ICashReceiptEvent SetTaxLocally(ICashReceiptEvent aggregateEvent, int lineIndex, ITaxCode taxCode,
            IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Public tax-inclusive overload with the same reapportion switch; adjustment lines never
        /// reapportion regardless of the flag.
        /// </summary>
        public ICashReceiptEvent SetTaxLocally(ICashReceiptEvent aggregateEvent, int lineIndex, ITaxCode taxCode,
            decimal taxInclusiveAmount,
            IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData,
                reapportionTaxes);
        }
    }
}
