using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Two account records to combine: the secondary's history moves to the primary.
    /// </summary>
    public interface IAccountPair : IDomainObject
    {
        int PrimaryAccountId { get; set; }

        int SecondaryAccountId { get; set; }
    }
}
