/*
 * Matches cards whose latest contact log date is strictly earlier than the given cutoff, reading
 * logs through the data session.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.Card;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Card
{
    /// <summary>
    /// Cards last contacted (their latest contact log) before this date.
    /// </summary>
    public class LastContactDateCriterion : ICardCriterion
    {
        private readonly DateTime? _lastContactBefore;

        public LastContactDateCriterion(DateTime? lastContactBefore)
        {
            _lastContactBefore = lastContactBefore;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Cards without logs fail the Any check, so Max only runs on a non-empty set; a log
            // dated exactly at the cutoff does not match, and a null cutoff makes the lifted
            // comparison false for every card.
            return Contacts(ds, c).Any() && Contacts(ds, c).Max(l => l.ContactDate) < _lastContactBefore;
        }

        private static IQueryable<ContactLog> Contacts(IDataSession ds, VALNEVIK.Huxley.BusinessLayer.Entities.Card card)
        {
            // This builds a deferred query, so each call runs it anew against the
            // HuxleyDataContext.
            return ((HuxleyDataContext)ds).GetTable<ContactLog>().Where(l => l.CardId == card.RecordID);
        }
    }
}
