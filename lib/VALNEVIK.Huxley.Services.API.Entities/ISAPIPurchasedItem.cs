using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIPurchasedItem : IPurchasedItem
    {
        decimal LastPurchasedPrice { get; set; }
    }
}
