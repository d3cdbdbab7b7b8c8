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
    /// The repository of ReceivePaymentEvent records.
    /// </summary>
    public interface IReceivePaymentEventRepository : IRepository<ISAPIReceivePaymentEvent>
    {
        bool HasAnyPaymentsForOrder(IUnitOfWork uow, int saleOrderId);

        /// <summary>Whether a payment has a line paying the sale.</summary>
        bool HasAnyPaymentsForSale(IUnitOfWork uow, int saleEventId);

        /// <summary>The payments with a line paying a deposit on the sale order.</summary>
        IEnumerable<ISAPIReceivePaymentEvent> GetPaymentsForOrder(IUnitOfWork uow, int saleOrderId);

        /// <summary>A new, unsaved copy of the payment and its lines.</summary>
        ISAPIReceivePaymentEvent GetDuplicateItem(IReceivePaymentEvent item);

        IReceivePaymentToSaleEventLine GetNewSaleEventLine();

        IReceivePaymentToSaleOrderLine GetNewSaleOrderLine();

        /// <summary>Whether another event is connected to the payment (made from it).</summary>
        bool HasSubTransactionLinkedToPaymentEvent(IDataSession ds, int eventId);

        /// <summary>Clears the reversal link of the events that reverse the event.</summary>
        void RemoveReversalReferenceToEvent(IDataSession ds, int eventId);

        int GetReceivePaymentEventByCategoryIdCount(IDataSession ds, int categoryId);

        IEnumerable<ISAPIReceivePaymentEvent> GetReceivePaymentEventByCategoryId(IDataSession ds, int categoryId);

        /// <summary>The payments with a line paying the sale.</summary>
        IEnumerable<IReceivePaymentEvent> GetPaymentsForSale(IDataSession ds, int saleEventId);

        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Marks the payment's receipt printed under the number; false when there is no such payment.</summary>
        bool UpdateReceiptAlreadyPrinted(IDataSession ds, int eventId, string receiptNumber);
    }
}
