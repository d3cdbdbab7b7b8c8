using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of a general journal entry.
    /// </summary>
    public interface ISAPIGeneralAccountingEvent : IGeneralAccountingEvent, ISAPIBusinessEvent, ICloneable<ISAPIGeneralAccountingEvent>
    {
    }
}
