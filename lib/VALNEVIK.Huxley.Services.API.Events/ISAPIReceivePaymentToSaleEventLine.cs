using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a customer payment line that pays a sale.</summary>
    public interface ISAPIReceivePaymentToSaleEventLine : IReceivePaymentToSaleEventLine, ISAPIReceivePaymentEventLineBase
    {
    }
}
