using VALNEVIK.Huxley.API.Entities;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A tax transaction component of the kind WithheldComponent holds.
    /// </summary>
    public interface ISAPIWithheldComponent : ISAPITaxTransactionComponent, IWithheldComponent
    {
    }
}
