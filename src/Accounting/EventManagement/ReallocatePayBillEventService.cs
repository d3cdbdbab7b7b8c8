/*
 * Reallocates a supplier payment onto a purchase, building on the pay-bill event service.
 * InsertItem opens a transaction scope and hands off to PerformInsertItem, which does all its work
 * in one unit of work: for a reversal it removes the supplier allocation, inserts the event, adds
 * the paid amount to the purchase's allocation, adjusts the card balance and history, and for a
 * non-reversal records the supplier allocation. The ApplyPayments hook is left empty, so the
 * purchase allocation comes only from ApplyPaymentForPurchase. Events without an EventId take the
 * next ReallocatePayBill sequence value, and these events are never reported as financially
 * editable or deletable.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Balances;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Entities.Sales.Invoices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using MISAVIO.Huxley.BusinessLayer;
using VALNEVIK.Huxley.Services.API.Sales.SalespersonCommission;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.API.BusinessLogic;
using VALNEVIK.Huxley.Services.API.EntityServices.EventManagement;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for common reallocate pay bill event methods between SOAP and Rest
    /// </summary>
    [RegisterProfiledType(typeof(ISAPIReallocatePayBillEventService), ProductCode.ARPro, ComplianceRegion.Australia)]
    [EndpointContract(typeof(IIntPayBillEventService))]
    public class ReallocatePayBillEventService : PayBillEventService, ISAPIReallocatePayBillEventService
    {
        public ReallocatePayBillEventService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent}.CreateJournalTransaction(TTransferEvent)"/>
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IPayBillEvent accountingEvent)
        {
            // Only lines that are IFinanceLine reach the journal, because OfType drops the other
            // line types.
            return CreateJournalTransaction(accountingEvent, SourceJournalType.ReallocatePayBill,
                accountingEvent.Lines.OfType<IFinanceLine>(), true);
        }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent,TLineType}.OnBeforeUpdateValidation"/>
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IPayBillEvent item)
        {
            // An ID is generated only when EventId is null or empty, so an update of an event that
            // already has an ID consumes no sequence number.
            if (string.IsNullOrEmpty(item.EventId))
            {
                //Assign a new identifierSequenceNumber
                ISAPIIdentifierSequenceService isService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
                // Each call advances the ReallocatePayBill sequence within ds and returns the
                // formatted new value.
                item.EventId = isService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReallocatePayBill);
            }                
        }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent}.OnBeforeInsertValidation"/>
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IPayBillEvent item)
        {
            if (string.IsNullOrEmpty(item.EventId))
            {
                //Assign a new identifierSequenceNumber
                ISAPIIdentifierSequenceService isService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
                // IsTransfer is set only inside this branch, so an event inserted with its own
                // EventId keeps whatever IsTransfer value it already had.
                item.EventId = isService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReallocatePayBill);
                ((ISAPIPayBillEvent)item).IsTransfer = true;
            }
        }

        /// <summary>
        /// <see cref="ACSTransferEventResourceService{TTransferEvent}.EstablishIsEditable(TTransferEvent)"/>
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IPayBillEvent evt, bool? isIncludedInBankDeposit)
        {
            // Returns false whatever the bank-deposit state.
            return false;
        }

        /// <summary>
        /// <see cref="ACSTransferEventResourceService{TTransferEvent}.EstablishIsDeletable(TTransferEvent)"/>
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IPayBillEvent evt)
        {
            return false;
        }

        /// <summary>
        /// Updates the necessary card balance.
        /// </summary>
        private void UpdateCardBalance(IDataSession ds, int cardId, decimal amount)
        {
            //Get the card balance service
            ISAPICardBalanceAndHistoryService cardBalanceService = Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)CompanyFile);
            // The amount is signed; PerformInsertItem passes the negated payment total.
            cardBalanceService.UpdateCardBalance(ds, cardId, amount);
        }

                /// <summary>
        /// Updates the necessary card balance in foreign currencies.
        /// </summary>
        private void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            //Get the card balance service
            ISAPICardBalanceAndHistoryService cardBalanceService =
                Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)CompanyFile);
            // Both amounts come from the caller already negated: the first in local currency, the
            // second in the event's foreign currency.
            cardBalanceService.UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }

        /// <summary>
        /// Left empty so that this hook applies no payments; the purchase allocation is changed by
        /// ApplyPaymentForPurchase inside PerformInsertItem instead.
        /// </summary>
        protected override void ApplyPayments(IDataSession ds, IPayBillEvent paymentEvent, bool isUpdate)
        {
            // We skip this part of the behaviour.
            // We will be applying payment on the original invoice body session funstion
        }

        /// <summary>
        /// The only caller, the public InsertItem, passes true for ignoreWarnings, so the
        /// validate:false branch is not reached from this class.
        /// </summary>
        private IPayBillEvent PerformInsertItem(IPayBillEvent item, decimal discount,
            decimal? discountForeign, bool ignoreWarnings, out IEnumerable<IValidationResult> validationResults)
        {
            // Every step below shares this unit of work, and its changes are submitted after each
            // stage.
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork())
            {
                // A reversal removes the existing supplier allocation before the event is
                // inserted, while a normal event records its allocation only after the insert.
                if (item.IsReversal)
                {
                    UpdateAllocationForSupplier(ds, item, ClosedVoucherUpdateType.Deletion);
                }

                ds.SubmitChanges();

                // Only the first line is used, and it is later cast to
                // IPayBillToPurchaseEventLine, so Lines must start with a purchase line.
                IPayBillEventLineBase paymentLine = item.Lines.FirstOrDefault();

                IPayBillEvent  evt;
                // Both branches insert with transactional set to true and differ only in whether
                // validation is switched off.
                if (ignoreWarnings)
                {
                    // We need to pass Transactional = true, since optimization process (as of this moment ) will skip some logic. 
                    // (Knowing optimized method will more likely to deplate in the future)
                    evt = InsertItem(ds, item, true, out validationResults, transactional:true);
                    ds.SubmitChanges();
                }
                else
                {
                    // We need to pass Transactional = true, since optimization process (as of this moment ) will skip some logic. 
                    // (Knowing optimized method will more likely to deplate in the future)
                    evt = InsertItem(ds, item, true, out validationResults, validate:false, transactional:true);
                    ds.SubmitChanges();
                }

                // Need to modify the Purchase here
                ApplyPaymentForPurchase(ds, (IPayBillToPurchaseEventLine)paymentLine, discount, discountForeign);

                if (evt.CardId.HasValue)
                {
                    // A missing gain or loss counts as 0. For example, Amount 100, discount 5 and
                    // gain/loss 2 change the card balance by -107.
                    decimal cardAmount = -(evt.Amount.Value + discount + paymentLine.GainLossAmount.GetValueOrDefault(0));
                    UpdateCardBalance(ds, evt.CardId.Value, cardAmount);

                    if (evt.ForeignCurrencyId.HasValue)
                    {
                        // The foreign figure leaves out gain or loss: AmountForeign 60 with
                        // discountForeign 3 gives -63, and the local cardAmount is passed
                        // unchanged beside it.
                        UpdateCardBalanceForeign(ds, evt.CardId.Value, evt.ForeignCurrencyId.Value, cardAmount, -(evt.AmountForeign.Value +  discountForeign.GetValueOrDefault(0)));
                    }

                    // Card history is updated only for events that have a card, after the balances
                    // have changed.
                    UpdateCardHistory(ds, evt.CardId.Value, evt);
                }

                if (!evt.IsReversal)
                {
                    // Uses the event returned by the insert rather than the input item.
                    UpdateAllocationForSupplier(ds, evt, ClosedVoucherUpdateType.InsertionNoDate);
                }

                ds.SubmitChanges();

                return evt;
            }
        }

        /// <summary>
        /// Loads the purchase named by the line's PurchaseEventId and adds Amount plus gain/loss
        /// plus discount to its allocation, so 100 + 2 + 5 = 107 matches the size of the card
        /// change. A foreign amount is passed only for a foreign purchase, and it is null when
        /// either AmountForeign or discountForeign is null.
        /// </summary>
        private void ApplyPaymentForPurchase(IDataSession ds, IPayBillToPurchaseEventLine paymentLine, decimal discount, decimal? discountForeign)
        {
            ISAPIPurchaseEventService sapiPurchaseService = (ISAPIPurchaseEventService)((ICompanyFile)CompanyFile).Application.CreateService<IPurchaseEventService>((ICompanyFile)CompanyFile);
            ISAPIPurchaseEvent purchase = (ISAPIPurchaseEvent)sapiPurchaseService.GetItemById(ds, paymentLine.PurchaseEventId);
            
            sapiPurchaseService.AddAllocationAmount(ds, purchase,
                paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault(0) + discount,
                    purchase.IsForeignPurchase ? paymentLine.AmountForeign + discountForeign : null);
        }

        /// <summary>
        /// Public entry point, which throws IsNull when given a null event.
        /// </summary>
        public IPayBillEvent InsertItem(IPayBillEvent payBillEvent, decimal discount, decimal? discountForeign)
        {
            if (payBillEvent == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.IsNull);
            }

            using (HuxleyTransactionScope scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                IEnumerable<IValidationResult> validationResults;

                // Passing true selects the branch that inserts with default validation, and the
                // validation results are not used.
                IPayBillEvent item = PerformInsertItem(payBillEvent, discount, discountForeign, true, out validationResults);

                // Complete is reached only when PerformInsertItem returns without an exception.
                scope.Complete();

                //return a reference to the inserted item
                return item;
            }
        }

    }
}
