/*
 * Adds no members; it is a second name for the settle sale return service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntSettleSaleReturnEventService : ISettleSaleReturnEventService
    {
    }
}
