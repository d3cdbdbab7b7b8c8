namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// The part that a customer's selling details and a supplier's buying details share.
    /// </summary>
    public abstract class BuyingSellingDetails : IBuyingSellingDetails
    {
        public int TaxCodeId { get; set; }

        public int FreightTaxCodeId { get; set; }

        public int? ShippingMethodId { get; set; }
    }
}
