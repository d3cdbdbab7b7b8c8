using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax withheld from the payment and posted to the tax code's linked account.
    /// </summary>
    public class WithheldComponent : TaxTransactionComponent, ISAPIWithheldComponent
    {
        /// <summary>The account the component posts to (none is account 0).</summary>
        int VALNEVIK.Huxley.API.Entities.IPostableComponent.AccountId
        {
            get => AccountId ?? 0;
            set => AccountId = value;
        }
    }
}
