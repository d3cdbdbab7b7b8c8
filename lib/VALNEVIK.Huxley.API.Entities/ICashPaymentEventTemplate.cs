using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that CashPaymentEvent transactions are made from.
    /// </summary>
    public interface ICashPaymentEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IMutableAmount Amount { get; }
    }
}
