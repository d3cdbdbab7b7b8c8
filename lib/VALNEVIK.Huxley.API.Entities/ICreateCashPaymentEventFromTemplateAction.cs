namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a CashPaymentEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateCashPaymentEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
