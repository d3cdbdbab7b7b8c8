using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax that is not claimed: it is expensed with the line itself, so it has no account of its own.
    /// </summary>
    public class ExpensedComponent : TaxTransactionComponent, ISAPIExpensedComponent
    {
        /// <summary>The account the component posts to (none is account 0).</summary>
        int VALNEVIK.Huxley.API.Entities.IPostableComponent.AccountId
        {
            get => AccountId ?? 0;
            set => AccountId = value;
        }
    }
}
