using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that TransferMoney transactions are made from.
    /// </summary>
    public interface ITransferMoneyEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        decimal Amount { get; set; }
    }
}
