using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax settled after the event (not part of its tax inclusive total), posted to the linked account.
    /// </summary>
    public class PostEventComponent : TaxTransactionComponent, ISAPIPostEventComponent
    {
        /// <summary>The account the component posts to (none is account 0).</summary>
        int VALNEVIK.Huxley.API.Entities.IPostableComponent.AccountId
        {
            get => AccountId ?? 0;
            set => AccountId = value;
        }
    }
}
