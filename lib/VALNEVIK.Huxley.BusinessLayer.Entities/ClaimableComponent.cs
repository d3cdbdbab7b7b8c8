using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax collected on a sale or claimable on a purchase, posted to the tax code's linked account.
    /// </summary>
    public class ClaimableComponent : TaxTransactionComponent, ISAPIClaimableComponent
    {
        /// <summary>The account the component posts to (none is account 0).</summary>
        int VALNEVIK.Huxley.API.Entities.IPostableComponent.AccountId
        {
            get => AccountId ?? 0;
            set => AccountId = value;
        }
    }
}
