namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a PurchaseEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreatePurchaseEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
