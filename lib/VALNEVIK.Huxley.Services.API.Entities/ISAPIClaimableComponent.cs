using VALNEVIK.Huxley.API.Entities;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A tax transaction component of the kind ClaimableComponent holds.
    /// </summary>
    public interface ISAPIClaimableComponent : ISAPITaxTransactionComponent, IClaimableComponent
    {
    }
}
