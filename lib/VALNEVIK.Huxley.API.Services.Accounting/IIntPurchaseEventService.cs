/*
 * Adds no members; it is a second name for the purchase event service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntPurchaseEventService : IPurchaseEventService
    {
    }
}
