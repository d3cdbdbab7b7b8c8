using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a debit settlement line.</summary>
    public interface ISAPISettlePurchaseReturnEventLineBase : ISettlePurchaseReturnEventLineBase
    {
    }
}
