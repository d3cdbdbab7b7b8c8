/*
 * Adds no members; it is a second name for the cash payment service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntCashPaymentEventService : ICashPaymentService
    {
    }
}
