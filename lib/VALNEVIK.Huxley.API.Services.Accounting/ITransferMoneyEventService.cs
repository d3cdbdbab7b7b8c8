/*
 * Declares the money transfer event service, which gives reversals of transfers and the next event
 * number.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface ITransferMoneyEventService : IEventService<ITransferMoneyEvent>
    {
        ITransferMoneyEvent GetReversal(ITransferMoneyEvent originalEvent);

        string GetNextEventId();
    }
}
