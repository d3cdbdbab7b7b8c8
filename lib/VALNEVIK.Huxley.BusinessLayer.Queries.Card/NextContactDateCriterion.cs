/*
 * Matches cards with at least one contact log whose next contact date is on or before the given
 * cutoff.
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
    /// Cards with a contact log that asks to contact them again on or before this date.
    /// </summary>
    public class NextContactDateCriterion : ICardCriterion
    {
        private readonly DateTime? _recontactOnOrBefore;

        public NextContactDateCriterion(DateTime? recontactOnOrBefore)
        {
            _recontactOnOrBefore = recontactOnOrBefore;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Any single log is enough, not only the latest; logs without a next contact date are
            // skipped, and with a null cutoff the lifted <= is false, so nothing matches.
            return Contacts(ds, c).Any(l => l.NextContactDate.HasValue && l.NextContactDate <= _recontactOnOrBefore);
        }

        private static IQueryable<ContactLog> Contacts(IDataSession ds, VALNEVIK.Huxley.BusinessLayer.Entities.Card card)
        {
            // The session must be a HuxleyDataContext; the query is deferred until Any runs it.
            return ((HuxleyDataContext)ds).GetTable<ContactLog>().Where(l => l.CardId == card.RecordID);
        }
    }
}
