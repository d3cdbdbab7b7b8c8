using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Tax settled after the event (not part of its tax inclusive total), posted to the linked account.
    /// </summary>
    public class PostEventComponent : TaxTransactionComponent, ISAPIPostEventComponent
    {
    }
}
