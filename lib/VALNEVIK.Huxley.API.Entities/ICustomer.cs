using VALNEVIK.Huxley.API.ValueObjects;
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomer
    {
        ICustomerSellingDetails SellingDetails { get; }

        IPaymentDetails PaymentDetails { get; }
    }
}
