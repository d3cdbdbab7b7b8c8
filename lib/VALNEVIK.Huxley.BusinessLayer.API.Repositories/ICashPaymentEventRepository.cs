using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashPaymentEvent records.
    /// </summary>
    public interface ICashPaymentEventRepository : IRepository<ISAPICashPaymentEvent>
    {
        ICashPaymentEventLine GetNewLine();

        /// <summary>A new payment with the template's account, payee, settings and lines, not saved yet; it remembers its template.</summary>
        ICashPaymentEvent GetNewItem(ISAPICashPaymentEventTemplate template);

        ICashPaymentEventFinanceChargeLine GetNewFinanceChargeLine();

        ICashPaymentEventElectronicPaymentFromCashPaymentLine GetNewElectronicPaymentFromCashPaymentLine();

        ICashPaymentEventElectronicPaymentFromPayBillLine GetNewElectronicPaymentFromPayBillLine();

        ICashPaymentEventElectronicPaymentFromEmployeePaymentLine GetNewElectronicPaymentFromEmployeePaymentLine();

        ICashPaymentEventElectronicPaymentFromPayLiabilityLine GetNewElectronicPaymentFromPayLiabilityLine();

        ICashPaymentEventAdjustmentLine GetNewAdjustmentLine();

        /// <summary>Clears the reversal link of the events that reverse the event.</summary>
        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);

        int GetCashPaymentByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPICashPaymentEvent> GetCashPaymentByJobId(IUnitOfWork uow, int jobId);

        IEnumerable<IBusinessEventBase> GetCashPaymentByTaxCodeId(IUnitOfWork uow, int taxCodeId);

        /// <summary>Whether another payment from the same account already has the event's cheque number.</summary>
        bool IsDuplicateChequeExists(IUnitOfWork uow, ISAPIBaseTransferEvent evt);

        /// <summary>The payments made from the customer payments (connected to them).</summary>
        IEnumerable<ISAPICashPaymentEvent> GetCashPaymentsByPaymentIds(IUnitOfWork uow, IEnumerable<int> paymentIds);

        /// <summary>Whether a payment is connected to the refund (made from it).</summary>
        bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int payRefundId);

        IEnumerable<ISAPICashPaymentEvent> GetCashPaymentsByPayRefundIds(IUnitOfWork uow, IEnumerable<int> payRefundIds);

        /// <summary>Whether an electronic payment's line pays the event out.</summary>
        bool IsIncludedInElectronicPayment(IUnitOfWork uow, ISAPICashPaymentEvent evt);

        void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId);

        void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Marks the payment's cheque printed with the number; the payment's account id, or null when not updated.</summary>
        int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber);
    }
}
