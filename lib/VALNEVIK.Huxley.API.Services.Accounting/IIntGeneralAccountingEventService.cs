/*
 * Adds no members; it is a second name for the general accounting service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntGeneralAccountingEventService : IGeneralAccountingService
    {
    }
}
