using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a customer payment line that pays a sale order deposit.</summary>
    public interface ISAPIReceivePaymentToSaleOrderLine : IReceivePaymentToSaleOrderLine, ISAPIReceivePaymentEventLineBase
    {
    }
}
