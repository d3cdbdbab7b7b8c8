/*
 * Adds no members; it is a second name for the cash receipt service.
 */
namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntCashReceiptEventService : ICashReceiptService
    {
    }
}
