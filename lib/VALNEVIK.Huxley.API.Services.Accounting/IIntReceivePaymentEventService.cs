/*
 * Adds no members; it is a second name for the receive payment service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntReceivePaymentEventService : IReceivePaymentEventService
    {
    }
}
