using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Two taxcode records to combine: the secondary's history moves to the primary.
    /// </summary>
    public interface ITaxCodePair : IDomainObject
    {
        int PrimaryTaxCodeId { get; set; }

        int SecondaryTaxCodeId { get; set; }
    }
}
