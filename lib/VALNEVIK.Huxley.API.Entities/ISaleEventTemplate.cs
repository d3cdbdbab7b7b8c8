using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that SaleEvent transactions are made from.
    /// </summary>
    public interface ISaleEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IMutableAmount Amount { get; }
    }
}
