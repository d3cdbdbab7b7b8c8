/*
 * Reallocates a customer payment onto a sale, building on the receive-payment event service.
 * InsertItem opens a transaction scope and hands off to PerformInsertItem, which works in one unit
 * of work: for a reversal it removes the customer allocation, inserts the event, adds the received
 * amount to the sale's allocation, adjusts the card balance and history, and for a non-reversal
 * records the customer allocation. The ApplyPayments hook is empty, so the sale allocation comes
 * only from ApplyPaymentForSale. Events without an EventId take the next ReallocateReceivePayment
 * sequence value, and these events are never financially editable or deletable.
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
    /// Service for common reallocate receive payment event methods between SOAP and Rest
    /// </summary>
    [RegisterProfiledType(typeof(ISAPIReallocateReceivePaymentEventService), ProductCode.ARPro, ComplianceRegion.Australia)]
    [EndpointContract(typeof(IIntReceivePaymentEventService))]
    public class ReallocateReceivePaymentEventService : ReceivePaymentEventService, ISAPIReallocateReceivePaymentEventService
    {
        public ReallocateReceivePaymentEventService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent}.CreateJournalTransaction(TTransferEvent)"/>
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IReceivePaymentEvent accountingEvent)
        {
            // Only IFinanceLine lines are journalled under ReallocateReceivePayment, and the final
            // flag is false here.
            return CreateJournalTransaction(accountingEvent, SourceJournalType.ReallocateReceivePayment,
                accountingEvent.Lines.OfType<IFinanceLine>(), false);
        }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent,TLineType}.OnBeforeUpdateValidation"/>
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IReceivePaymentEvent item)
        {
            // A sequence number is used only when EventId is null or empty, so an update of an
            // event that has an ID leaves the sequence alone.
            if (string.IsNullOrEmpty(item.EventId))
            {
                //Assign a new identifierSequenceNumber
                ISAPIIdentifierSequenceService isService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
                // Advances the ReallocateReceivePayment sequence within ds and returns the
                // formatted value.
                item.EventId = isService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReallocateReceivePayment);
            }
        }

        /// <summary>
        /// <see cref="BaseTransferEventResourceService{TTransferEvent}.OnBeforeInsertValidation"/>
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IReceivePaymentEvent item)
        {
            if (string.IsNullOrEmpty(item.EventId))
            {
                //Assign a new identifierSequenceNumber
                ISAPIIdentifierSequenceService isService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
                // IsTransfer is set only when the ID is generated here, so an event supplied with
                // its own EventId keeps its existing IsTransfer value.
                item.EventId = isService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReallocateReceivePayment);

                ((ISAPIReceivePaymentEvent)item).IsTransfer = true;
            }
        }

        /// <summary>
        /// <see cref="ACSTransferEventResourceService{TTransferEvent}.EstablishIsEditable(TTransferEvent)"/>
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IReceivePaymentEvent evt, bool? isIncludedInBankDeposit)
        {
            // Returns false regardless of bank-deposit inclusion.
            return false;
        }

        /// <summary>
        /// <see cref="ACSTransferEventResourceService{TTransferEvent}.EstablishIsDeletable(TTransferEvent)"/>
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IReceivePaymentEvent evt)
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
            // The amount is signed, and the caller passes a negated total.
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
            // The local and foreign amounts both come from the caller already negated.
            cardBalanceService.UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }

        /// <summary>
        /// Left empty so this hook applies no payments, because ApplyPaymentForSale in
        /// PerformInsertItem changes the sale allocation.
        /// </summary>
        protected override void ApplyPayments(IDataSession ds, IReceivePaymentEvent paymentEvent, bool isUpdate)
        {
            // We skip this part of the behaviour.
            // We will be applying payment on the original invoice body session funstion
        }

        /// <summary>
        /// The only caller here passes true for ignoreWarnings, so the validate:false branch is not
        /// used from this class.
        /// </summary>
        private IReceivePaymentEvent PerformInsertItem(IReceivePaymentEvent item, decimal discount,
            decimal? discountForeign, bool ignoreWarnings, out IEnumerable<IValidationResult> validationResults)
        {
            // All steps share this unit of work, with changes submitted after each stage.
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork())
            {
                if (item.IsReversal)
                {
                    // A reversal removes the customer allocation before the insert, whereas a
                    // normal event records its allocation after it.
                    UpdateAllocationForCustomer(ds, item, ClosedVoucherUpdateType.Deletion);
                }

                ds.SubmitChanges();

                // Only the first line matters, and it must be a sale line because it is cast to
                // IReceivePaymentToSaleEventLine below.
                IReceivePaymentEventLineBase paymentLine = item.Lines.FirstOrDefault();

                IReceivePaymentEvent evt;
                // Both branches insert transactionally and differ only in whether validation is
                // turned off.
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
                    evt = InsertItem(ds, item, true, out validationResults, validate: false, transactional: true);
                    ds.SubmitChanges();
                }

                // Need to modify the Sale here
                ApplyPaymentForSale(ds, (IReceivePaymentToSaleEventLine)paymentLine, discount, discountForeign.GetValueOrDefault());
                
                if (evt.CardId.HasValue)
                {
                    // Here gain or loss is subtracted, unlike the pay-bill counterpart. For
                    // example, Amount 100, discount 5 and gain/loss 2 give -103, and a missing
                    // gain or loss counts as 0.
                    decimal cardAmount = -(evt.Amount.Value + discount - paymentLine.GainLossAmount.GetValueOrDefault(0));
                    UpdateCardBalance(ds, evt.CardId.Value, cardAmount);

                    if (evt.ForeignCurrencyId.HasValue)
                    {
                        // A missing AmountForeign or discountForeign counts as 0. For example, 60
                        // and 3 give -63, and gain or loss is not included.
                        UpdateCardBalanceForeign(ds, evt.CardId.Value, evt.ForeignCurrencyId.Value, cardAmount, -(evt.AmountForeign.GetValueOrDefault() + discountForeign.GetValueOrDefault(0)));
                    }

                    // History is written only for events with a card, after both balance updates.
                    UpdateCardHistory(ds, evt.CardId.Value, evt);
                }

                if (!evt.IsReversal)
                {
                    // The allocation is recorded from the inserted event returned by InsertItem.
                    UpdateAllocationForCustomer(ds, evt, ClosedVoucherUpdateType.InsertionNoDate);
                }

                ds.SubmitChanges();

                return evt;
            }
        }

        private void ApplyPaymentForSale(IDataSession ds, IReceivePaymentToSaleEventLine paymentLine, decimal discount, decimal discountForeign)
        {

            // Loads the sale named by the line's SaleEventId and adds Amount minus gain/loss plus
            // discount to its allocation, so 100 - 2 + 5 = 103 matches the card change.
            ISAPISaleEventService sapiSaleService = (ISAPISaleEventService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleEventService>((ICompanyFile)CompanyFile);
            ISAPISaleEvent sale = (ISAPISaleEvent)sapiSaleService.GetItemById(ds, paymentLine.SaleEventId);

            // The allocation is addressed by sale.Id. A foreign amount is passed only for a
            // foreign sale, and it is null only when AmountForeign is null, because
            // discountForeign is never null here.
            sapiSaleService.AddAllocationAmount(ds, sale.Id,
                paymentLine.Amount.Value - paymentLine.GainLossAmount.GetValueOrDefault(0) + discount,
                    sale.IsForeignSale ? paymentLine.AmountForeign + discountForeign : null);
            
        }

        /// <summary>
        /// Public entry point that throws IsNull for a null event.
        /// </summary>
        public IReceivePaymentEvent InsertItem(IReceivePaymentEvent receivePaymentEvent, decimal discount, decimal? discountForeign)
        {
            if (receivePaymentEvent == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.IsNull);
            }

            using (HuxleyTransactionScope scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                IEnumerable<IValidationResult> validationResults;

                // Runs with ignoreWarnings true, and the collected validation results are
                // discarded.
                IReceivePaymentEvent item = PerformInsertItem(receivePaymentEvent, discount, discountForeign, true, out validationResults);

                // The scope completes only when PerformInsertItem returns normally.
                scope.Complete();

                //return a reference to the inserted item
                return item;
            }
        }
    }
}
