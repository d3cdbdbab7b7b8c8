using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A card's activity in a financial year (YearIndex: the year, the current one or earlier).</summary>
    public interface ICardActivity : IDomainObject
    {
        int YearIndex { get; }
    }
}
