/*
 * Adds to the general accounting event a reversed-event id, a deposit flag and an optional
 * category, plus cloning.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIGeneralAccountingEvent : IGeneralAccountingEvent, ISAPIBusinessEvent, ICloneable<ISAPIGeneralAccountingEvent>
    {
        /// <summary>
        /// Holds a nullable id that points to another general accounting event.
        /// </summary>
        int? ReversedGeneralAccountingEventId { get; set; }

        bool IsDeposited { get; set; }

        int? CategoryId { get; set; }
    }
}
