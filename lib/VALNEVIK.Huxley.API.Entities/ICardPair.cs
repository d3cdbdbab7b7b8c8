using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Two card records to combine: the secondary's history moves to the primary.
    /// </summary>
    public interface ICardPair : IDomainObject
    {
        int PrimaryCardId { get; set; }

        int SecondaryCardId { get; set; }
    }
}
