namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Prompts the user to create a CashPaymentEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface IPromptUserToCreateCashPaymentEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
