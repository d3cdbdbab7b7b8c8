/*
 * Adds no members; it is a second name for the receive refund service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntReceiveRefundEventService : IReceiveRefundEventService
    {
    }
}
