namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a PurchaseOrder transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreatePurchaseOrderFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
