namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a PurchaseQuote transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreatePurchaseQuoteFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
