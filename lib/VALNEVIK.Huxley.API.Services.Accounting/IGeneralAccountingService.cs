using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that records a general journal entry.
    /// </summary>
    public interface IGeneralAccountingService : IEventService<IGeneralAccountingEvent>
    {
        IGeneralAccountingEvent GetReversal(IGeneralAccountingEvent originalEvent);

        string GetNextEventId();
    }
}
