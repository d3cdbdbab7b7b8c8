using VALNEVIK.Huxley.API.ValueObjects;
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISupplier
    {
        ISupplierBuyingDetails BuyingDetails { get; }

        IPaymentDetails RefundDetails { get; }
    }
}
