using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale quote.
    /// </summary>
    public interface ISaleQuoteLineBase : IDomainObject
    {

    }
}
