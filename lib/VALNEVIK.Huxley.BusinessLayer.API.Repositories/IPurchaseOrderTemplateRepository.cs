namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrderTemplate records.
    /// </summary>
    public interface IPurchaseOrderTemplateRepository
    {
        /// <summary>A new template with the order's card, settings and lines.</summary>
        VALNEVIK.Huxley.API.Entities.IPurchaseOrderTemplate GetNewItem(VALNEVIK.Huxley.Services.API.OrderQuotes.ISAPIPurchaseOrder purchaseOrder);
    }
}
