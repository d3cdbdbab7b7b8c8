/*
 * Adds no members; it is a second name for the refund payment service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntPayRefundEventService : IPayRefundEventService
    {
    }
}
