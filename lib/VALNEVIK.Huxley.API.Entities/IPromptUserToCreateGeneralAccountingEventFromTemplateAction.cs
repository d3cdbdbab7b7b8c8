namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Prompts the user to create a GeneralAccountingEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface IPromptUserToCreateGeneralAccountingEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
