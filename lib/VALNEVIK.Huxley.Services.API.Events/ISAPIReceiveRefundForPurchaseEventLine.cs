using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a supplier refund line.</summary>
    public interface ISAPIReceiveRefundForPurchaseEventLine : IReceiveRefundForPurchaseEventLine
    {
    }
}
