namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How a supplier is bought from: the tax codes its purchases and their freight start with.
    /// </summary>
    public interface ISupplierBuyingDetails
    {
        int? TaxCodeId { get; }

        int? FreightTaxCodeId { get; }
    }
}
