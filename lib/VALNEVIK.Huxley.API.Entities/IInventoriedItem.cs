namespace VALNEVIK.Huxley.API.Entities
{
    public interface IInventoriedItem
    {
        int? DefaultSellLocationId { get; set; }
    }
}
