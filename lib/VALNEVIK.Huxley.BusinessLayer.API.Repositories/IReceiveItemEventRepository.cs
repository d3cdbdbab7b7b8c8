using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of ReceiveItemEvent records.
    /// </summary>
    public interface IReceiveItemEventRepository : IRepository<ISAPIReceiveItemEvent>
    {
        IReceiveItemEventLine GetNewLine();

        /// <summary>The receipt of the purchase order (the latest one), or null.</summary>
        ISAPIReceiveItemEvent GetItemByOrderId(IUnitOfWork uow, int orderId);

        /// <summary>The id of the receipt of the purchase order, 0 when there is none.</summary>
        int GetReceiveItemIdByOrderId(IUnitOfWork uow, int orderId);

        /// <summary>The receipt that reverses the receipt, if any.</summary>
        int? GetReversalReceiveItemIdByReceiveItemId(IUnitOfWork uow, int receiveItemId);

        /// <summary>The units received so far against the purchase order line; null when none was received.</summary>
        decimal? GetReceiveItemEventLineUnitCount(IUnitOfWork uow, int purchaseOrderItemLineId);

        void SetReceiveItemEventToNonEditable(IUnitOfWork uow, int receiveEventId);

        /// <summary>The receipt's lines no longer name the purchase order lines they received.</summary>
        void UnlinkReceiveItemEventLineToPurchaseOrderItemLine(IUnitOfWork uow, int receiveItemId);

        /// <summary>Whether another receipt reverses the receipt.</summary>
        bool IsReceiveItemHasReversalByReceiveItemId(IUnitOfWork uow, int receiveItemId);

        /// <summary>Whether the receipt of the order has been reversed.</summary>
        bool IsReceiveItemHasReversalByOrderId(IUnitOfWork uow, int orderId);

        /// <summary>Whether the receipt is itself a reversal.</summary>
        bool IsReceiveItemReversalByReceiveItemId(IUnitOfWork uow, int receiveItemId);

        /// <summary>Whether the receipt of the order is a reversal.</summary>
        bool IsReceiveItemReversalByOrderId(IUnitOfWork uow, int orderId);

        int GetEventByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIReceiveItemEvent> GetEventByJobId(IUnitOfWork uow, int jobId);

        /// <summary>Receipts that reversed the event no longer name it.</summary>
        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);
    }
}
