/*
 * Fans each event life-cycle notification out to a list of visitors, each kept paired with the
 * service it was registered against. Callers register and deregister visitor/service pairs. Every
 * On... call then walks the list in registration order and passes the same session, event and
 * journal lists to each visitor. The service half of a pair is used only to match pairs on
 * deregistration; dispatch uses just the visitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Provides visitor functionality for services to respond to event lifestyle cycle events. Each service that accepts an IEventLifeCycle visitor gets the chance to do something on these events
    /// without having to have a direct relationship with the acceptor service.
    /// </summary>
    public class EventLifeCycleVisitorList<TEventService, TIEvent, TINTEvent, TIEventLine> : IEventLifeCycle<TIEvent>
        where TEventService : class, IService
        where TIEvent : class ,IBusinessObject 
        where TINTEvent : class, TIEvent, ICloneable<TINTEvent>, IAggregateRoot 
        where TIEventLine : class,IBusinessObject 
    {
        
        /// <summary>
        /// Holds (service, visitor) pairs in registration order; duplicates are allowed, so a
        /// visitor registered twice for one service is notified twice on every event.
        /// </summary>
        private List<KeyValuePair<TEventService,IEventLifeCycle<TIEvent>>> Visitors=new List<KeyValuePair<TEventService,IEventLifeCycle<TIEvent>>>();
        public void RegisterVisitorToService(IEventLifeCycle<TIEvent> visitor, TEventService service)
        {
            KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> keyValuePair=new KeyValuePair<TEventService,IEventLifeCycle<TIEvent>>(service,visitor);
   
                Visitors.Add(keyValuePair);
           
        }

        /// <summary>
        /// A pair matches only when both its service and its visitor compare equal to a stored
        /// pair; only the first match is removed, so one of two duplicate registrations stays, and
        /// an absent pair leaves the list unchanged.
        /// </summary>
        public void DeregisterVisitorToService(IEventLifeCycle<TIEvent> visitor, TEventService service)
        {
            KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> keyValuePair=new KeyValuePair<TEventService,IEventLifeCycle<TIEvent>>(service,visitor);
            if (Visitors.Contains(keyValuePair))
            {
                Visitors.Remove(keyValuePair);
            }

        }

        /// <summary>
        /// Counts pairs rather than distinct visitors, so each duplicate registration is counted
        /// separately.
        /// </summary>
        public int CountRegistered
        {
            get { return Visitors.Count; }
        }

        public void OnUpdateEvent(VALNEVIK.Huxley.API.Core.IDataSession ds, TIEvent editedEvent, IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> deletedJournals, IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> recreatedJournals)
        {
            // A visitor that registers or deregisters while this loop runs changes the list being
            // enumerated, which makes the List enumerator throw; the other dispatch loops below
            // behave the same way.
            foreach (KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> visitor in Visitors)
            {
                visitor.Value.OnUpdateEvent(ds, editedEvent, deletedJournals, recreatedJournals);
            }
        }

        public void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete, IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            foreach (KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> visitor in Visitors)
            {
                visitor.Value.OnDeleteEvent(ds, eventToDelete, journalTransactions);
            }
        }

        public void OnInsertEvent(IDataSession ds, TIEvent eventToInsert, IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            foreach (KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> visitor in Visitors)
            {
                visitor.Value.OnInsertEvent(ds, eventToInsert, journalTransactions);
            }
        }

        public IEnumerable<VALNEVIK.Huxley.API.Entities.IJournalTransaction> OnPreviewJournal(IDataSession ds, TIEvent eventToInsert, IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            IEnumerable<VALNEVIK.Huxley.API.Entities.IJournalTransaction> visitorJournals=new List<VALNEVIK.Huxley.API.Entities.IJournalTransaction>();
            // Each visitor receives the same journal list in turn, so any change one visitor makes
            // to that list is seen by the visitors called after it.
            foreach (KeyValuePair<TEventService,IEventLifeCycle<TIEvent>> visitor in Visitors)
            {
               visitor.Value.OnPreviewJournal(ds,eventToInsert,journalTransactions);
            }

            return visitorJournals;
        }
    }
}
