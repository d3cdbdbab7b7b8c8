using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A sale or purchase document validated for its comment, shipping method and credit terms.
    /// </summary>
    public interface ISalePurchaseRoot
    {
        int? ShippingMethodId { get; }

        string Comment { get; }

        ITerm CreditTerms { get; }
    }
}
