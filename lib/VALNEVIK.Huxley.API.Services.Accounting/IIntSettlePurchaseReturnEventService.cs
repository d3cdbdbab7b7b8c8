/*
 * Adds no members; it is a second name for the settle purchase return service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntSettlePurchaseReturnEventService : ISettlePurchaseReturnEventService
    {
    }
}
