namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a SaleQuote transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateSaleQuoteFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
