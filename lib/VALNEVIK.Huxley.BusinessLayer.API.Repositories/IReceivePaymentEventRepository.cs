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
