using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax collected on a sale or claimable on a purchase, posted to the tax code's linked account.
    /// </summary>
    public class ClaimableComponent : TaxTransactionComponent, ISAPIClaimableComponent
    {
    }
}
