using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A general journal entry.
    /// </summary>
    public interface IGeneralAccountingEvent : IBusinessEventBase
    {
        IList<IGeneralAccountingEventLine> Lines { get; }
    }
}
