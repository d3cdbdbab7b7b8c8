namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a SaleEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateSaleEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
