using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a customer refund line.</summary>
    public interface ISAPIPayRefundForSaleEventLine : IPayRefundForSaleEventLine
    {
    }
}
