using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// What a customer's selling details and a supplier's buying details have in common: the tax codes that
    /// their sales or purchases and their freight start with, and the shipping method.
    /// </summary>
    public interface IBuyingSellingDetails : IDomainObject
    {
        int TaxCodeId { get; set; }

        int FreightTaxCodeId { get; set; }

        int? ShippingMethodId { get; set; }
    }
}
