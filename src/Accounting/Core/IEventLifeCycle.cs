using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
	/// <summary>
	/// Hooks that run during the lifecycle of an event of type TIEvent. Each hook receives the
	/// caller's data session and must do its work through that session.
	/// </summary>
	public interface IEventLifeCycle<TIEvent> 
		where TIEvent : class, IBusinessObject
	{
		/// <summary>
		/// Handle an update
		/// NOTE: When this hook is fired, ASAP, will have assigned new id's to all lines in the event.  In order to map line
		/// id's to old id's, refer to LineIdAssigner.OldLineId;
		/// 
		/// NOTE: Any code added to these hooks, MUST use the datasession provided. We have been bitten many times by creating new sessions
		///       in these hooks when updating payment applications.  ASAP saves the available balance at the end of each update:create
		///       cycle, which then causes problems.  Using the ds passed, means that ASAP is still in control of when available balance is
		///       updated.
		/// </summary>
		/// <param name="ds">Data session</param>
		/// <param name="editedEvent">The edited event</param>
		/// <param name="deletedJournals">The journals that have been deleted from the update operation</param>
		/// <param name="recreatedJournals">The journals that have been recreated from the update operation - WARNING:  These journals are populated with data BEFORE the
		/// update is called on ASAP.  If you need a list of all journals after the update is called, use OnPreviewJournals</param>
		void OnUpdateEvent(IDataSession ds, TIEvent editedEvent,
					   IList<IJournalTransaction> deletedJournals,
					   IList<IJournalTransaction> recreatedJournals);

		/// <summary>
		/// Handle a delete
		/// </summary>
		/// <param name="ds">Datasession</param>
		/// <param name="eventToDelete">The event to be deleted</param>
		/// <param name="journalTransactions">The associated journal transactions to be deleted</param>
		void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete, IList<IJournalTransaction> journalTransactions);

		/// <summary>
		/// Handle an insert
		/// </summary>
		/// <param name="ds">Datasession</param>
		/// <param name="eventToInsert">The new event to be inserted</param>
		/// <param name="journalTransactions">The associated journal transactions that are created by this event</param>
		void OnInsertEvent(IDataSession ds, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions);

		/// <summary>
		/// Allows the libraries to preview the journals
		/// </summary>
		/// <param name="ds">Datasession</param>
		/// <param name="eventToInsert">The new event to be inserted</param>
		/// <param name="journalTransactions">The associated journal transactions that are created by this event</param>
		/// <returns> A full list of journal transactions. Can be null if the service chooses not to implement this method</returns>
		IEnumerable<IJournalTransaction> OnPreviewJournal(IDataSession ds, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions);
	}
}
