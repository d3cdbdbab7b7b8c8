namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of ReceiveItemEvent records.
    /// </summary>
    public interface IReceiveItemEventRepository
    {
        /// <summary>The receipt reversed by the receipt, if any.</summary>
        int? GetReversalReceiveItemIdByReceiveItemId(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, int receiveItemId);

        VALNEVIK.Huxley.Services.API.Entities.ISAPIReceiveItemEvent GetItemById(VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow, int id);
    }
}
