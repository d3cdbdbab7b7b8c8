namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a SaleOrder transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateSaleOrderFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
