/*
 * Adds no members; it is a second name for the bill payment service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntPayBillEventService : IPayBillEventService
    {
    }
}
