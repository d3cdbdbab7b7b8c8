/*
 * Liability payment expense line whose AccountId is redeclared with new as a settable int, hiding
 * the inherited member.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IPayLiabilityEventExpenseLine.</summary>
    public interface ISAPIPayLiabilityEventExpenseLine : IPayLiabilityEventExpenseLine
    {
        new int AccountId { get; set; }
    }
}
