using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A general journal entry: debit and credit lines of any accounts. System entries are the ones the
    /// program makes itself (end of year adjustments).
    /// </summary>
    public interface IGeneralAccountingEvent : IBusinessEventBase
    {
        bool IsSystem { get; set; }

        IList<IGeneralAccountingEventLine> Lines { get; }
    }
}
