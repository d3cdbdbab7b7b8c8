namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomer
    {
        ICustomerSellingDetails SellingDetails { get; }
    }
}
