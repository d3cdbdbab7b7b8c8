namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How a customer is sold to: the tax codes its sales and their freight start with.
    /// </summary>
    public interface ICustomerSellingDetails
    {
        int? TaxCodeId { get; }

        int? FreightTaxCodeId { get; }
    }
}
