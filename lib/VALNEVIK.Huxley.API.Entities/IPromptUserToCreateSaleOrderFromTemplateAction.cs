namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Prompts the user to create a SaleOrder transaction from a template when its schedule falls due.
    /// </summary>
    public interface IPromptUserToCreateSaleOrderFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
