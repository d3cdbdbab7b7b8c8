namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a CashReceiptEvent transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateCashReceiptEventFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
