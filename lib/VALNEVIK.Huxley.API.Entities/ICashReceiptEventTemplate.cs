using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that CashReceiptEvent transactions are made from.
    /// </summary>
    public interface ICashReceiptEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IMutableAmount Amount { get; }
    }
}
