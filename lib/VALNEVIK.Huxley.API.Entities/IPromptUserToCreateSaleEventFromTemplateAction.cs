namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Prompts the user to create a SaleEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface IPromptUserToCreateSaleEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
