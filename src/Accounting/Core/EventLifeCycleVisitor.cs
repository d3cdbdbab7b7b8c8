using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Provides visitor functionality for services to respond to event lifestyle cycle events. Each service that accepts an IEventLifeCycle visitor gets the chance to do something on these events
    /// without having to have a direct relationship with the acceptor service.
    /// </summary>
    public abstract class EventLifeCycleVisitor<TIEvent, TINTEvent, TIEventLine> : IEventLifeCycle<TIEvent>
        where TIEvent : class, IBusinessObject
        where TINTEvent : class, TIEvent, ICloneable<TINTEvent>, IAggregateRoot
        where TIEventLine : class, IBusinessObject
    {

        /// <summary>
        /// Receives update event notification for an updated transaction event
        /// </summary>
        public virtual void OnUpdateEvent(IDataSession ds, TIEvent editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals)
        {
        }

        /// <summary>
        /// Receives delete event notification for a deleted transaction event
        /// </summary>
        public virtual void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete, IList<IJournalTransaction> journalTransactions)
        {
        }

        /// <summary>
        /// Receives insert event notification for an inserted transaction event
        /// </summary>
        public virtual void OnInsertEvent(IDataSession ds, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions)
        {
        }

        /// <summary>
        /// Receive notification before journal transactions are to be created
        /// </summary>
        public virtual IEnumerable<IJournalTransaction> OnPreviewJournal(IDataSession ds, TIEvent eventToInsert,IList<IJournalTransaction> journalTransactions)

        {
            // The default preview passes the journals through unchanged, so a listener that has no
            // preview work can leave this method alone.
            return journalTransactions;
        }
    }
}
