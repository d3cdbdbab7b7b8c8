namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISupplier
    {
        ISupplierBuyingDetails BuyingDetails { get; }
    }
}
