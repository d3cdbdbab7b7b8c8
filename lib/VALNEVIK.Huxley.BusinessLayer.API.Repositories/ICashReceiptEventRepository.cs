using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashReceiptEvent records (receipts and bank deposits).
    /// </summary>
    public interface ICashReceiptEventRepository : IRepository<ISAPICashReceiptEvent>
    {
        ICashReceiptEventLine GetNewLine();

        /// <summary>A new receipt with the template's account, payer, payment method, settings and lines, not saved yet; it remembers its template.</summary>
        ICashReceiptEvent GetNewItem(VALNEVIK.Huxley.Services.API.Templates.ISAPICashReceiptEventTemplate template);

        ICashReceiptEventFinanceChargeLine GetNewFinanceChargeLine();

        ICashReceiptEventAdjustmentLine GetNewAdjustmentLine();

        ICashReceiptEventBankDepositFromCashReceiptLine GetNewBankDepositFromCashReceiptLine();

        ICashReceiptEventBankDepositFromCashPaymentLine GetNewBankDepositFromCashPaymentLine();

        ICashReceiptEventBankDepositFromSaleLine GetNewBankDepositFromSaleLine();

        ICashReceiptEventBankDepositFromPurchaseLine GetNewBankDepositFromPurchaseLine();

        ICashReceiptEventBankDepositFromGeneralAccountingLine GetNewBankDepositFromGeneralAccountingLine();

        ICashReceiptEventBankDepositFromBuildItemLine GetNewBankDepositFromBuildItemLine();

        ICashReceiptEventBankDepositFromInventoryAdjustmentLine GetNewBankDepositFromInventoryAdjustmentLine();

        ICashReceiptEventBankDepositFromReceivePaymentLine GetNewBankDepositFromReceivePaymentLine();

        ICashReceiptEventBankDepositFromPayRefundLine GetNewBankDepositFromPayRefundLine();

        ICashReceiptEventBankDepositFromPayBillLine GetNewBankDepositFromPayBillLine();

        ICashReceiptEventBankDepositFromReceiveRefundLine GetNewBankDepositFromReceiveRefundLine();

        ICashReceiptEventBankDepositFromTransferMoneyLine GetNewBankDepositFromTransferMoneyLine();

        /// <summary>Whether a receipt is connected to the refund (made from it).</summary>
        bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int refundId);

        /// <summary>Whether the event's money has gone into a bank deposit (a deposit's line points at it).</summary>
        bool IsIncludedInBankDeposit(IDataSession uow, ISAPIBusinessEvent businessEvent);

        int GetCashReceiptByJobIdCount(IDataSession ds, int jobId);

        IEnumerable<ISAPICashReceiptEvent> GetCashReceiptByJobId(IDataSession ds, int jobId);

        IEnumerable<IBusinessEventBase> GetCashReceiptByTaxCodeId(IDataSession ds, int taxCodeId);

        IEnumerable<ISAPICashReceiptEvent> GetCashReceiptByPaymentMethodId(IDataSession ds, int paymentMethodId);

        /// <summary>The receipts made for the refunds (connected to them).</summary>
        IEnumerable<ISAPICashReceiptEvent> GetCashReceiptsByPayRefundIds(IDataSession ds, IEnumerable<int> payRefundIds);

        /// <summary>Clears the reversal link of the receipts that reverse the receipt.</summary>
        void RemoveReversalReferenceToEvent(IDataSession ds, int eventId);

        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Marks the receipt printed under the number; false when there is no such receipt.</summary>
        bool UpdateReceiptAlreadyPrinted(IDataSession ds, int eventId, string receiptNumber);
    }
}
