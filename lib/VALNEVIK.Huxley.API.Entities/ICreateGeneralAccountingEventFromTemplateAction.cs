namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a GeneralAccountingEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateGeneralAccountingEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
