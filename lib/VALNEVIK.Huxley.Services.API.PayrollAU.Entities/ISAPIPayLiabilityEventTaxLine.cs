/*
 * Liability payment tax line whose AccountId is redeclared with new as a settable int, hiding the
 * inherited member.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IPayLiabilityEventTaxLine.</summary>
    public interface ISAPIPayLiabilityEventTaxLine : IPayLiabilityEventTaxLine
    {
        new int AccountId { get; set; }
    }
}
