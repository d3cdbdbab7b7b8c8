namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Creates a TransferMoney transaction from a template when its schedule falls due.
    /// </summary>
    public interface ICreateTransferMoneyFromTemplateAction : ICreateFromTemplateAction
    {
    }
}
