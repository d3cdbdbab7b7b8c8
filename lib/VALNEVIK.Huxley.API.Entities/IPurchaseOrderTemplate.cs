using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that PurchaseOrder transactions are made from.
    /// </summary>
    public interface IPurchaseOrderTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IMutableAmount Amount { get; }
    }
}
