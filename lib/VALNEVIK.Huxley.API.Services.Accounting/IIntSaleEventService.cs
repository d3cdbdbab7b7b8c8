/*
 * Adds no members; it is a second name for the sale event service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntSaleEventService : ISaleEventService
    {
    }
}
