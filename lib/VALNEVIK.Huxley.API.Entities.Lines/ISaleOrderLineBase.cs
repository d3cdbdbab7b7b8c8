using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale order.
    /// </summary>
    public interface ISaleOrderLineBase : IDomainObject
    {

    }
}
