/*
 * Reads general journal entries with their lines loaded, finds them by job, tax code, reversal or
 * year-end memo, and builds new entries from templates. A new entry gets the template's matching
 * properties and tax-inclusive flag, and each template line is turned into the entry line class of
 * the same name without "Template".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class GeneralAccountingEventRepository : BusinessEventRepositoryBase<GeneralAccountingEvent, ISAPIGeneralAccountingEvent>, IGeneralAccountingEventRepository
    {
        /// <summary>
        /// Every query that returns entries goes through this, so callers get the lines with them;
        /// the count below does not need it.
        /// </summary>
        private static IQueryable<GeneralAccountingEvent> WithLines(IUnitOfWork uow)
        {
            return Table(uow).Include(e => e.GeneralAccountingEventLines);
        }

        public override ISAPIGeneralAccountingEvent GetItemById(IUnitOfWork uow, int id)
        {
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // MarkLoaded runs only when an entry is found; for an unknown id the result is null.
            item?.MarkLoaded();
            return item;
        }

        public IGeneralAccountingEventLine GetNewLine()
        {
            return new GeneralAccountingEventLine();
        }

        public IGeneralAccountingEvent GetNewItem(IGeneralAccountingEventTemplate template)
        {
            var source = (GeneralAccountingEventTemplate)template;
            var entry = new GeneralAccountingEvent { SourceTemplateId = source.Id };
            // Properties skips Id, RecordID, LineOrder, lists and entity references, which is why
            // the lines are copied one by one below.
            EntityCopy.Properties(source, entry);
            // The flag is kept as text under the event's property key, "True" or "False" from
            // bool.ToString.
            entry.Properties[EventPropertyKeys.IsTaxInclusiveOnScreen] = source.TaxInclusiveAmounts.ToString();
            foreach (var templateLine in source.Lines.Cast<GeneralAccountingEventLineTemplate>())
            {
                // Removing "Template" from the class name maps GeneralAccountingEventLineTemplate
                // to GeneralAccountingEventLine; a line with no matching class comes back null and
                // is left out.
                var line = EntityCopy.Line<GeneralAccountingEventLine>(templateLine, "Template", "");
                if (line != null)
                {
                    entry.Lines.Add(line);
                }
            }
            return entry;
        }

        public int GetGeneralAccountingEventByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts in the query itself, without loading the entries or their lines.
            return Table(uow).Count(e => e.GeneralAccountingEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIGeneralAccountingEvent> GetGeneralAccountingEventByJobId(IUnitOfWork uow, int jobId)
        {
            return WithLines(uow).Where(e => e.GeneralAccountingEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<ISAPIGeneralAccountingEvent> GetGeneralAccountingEventByReversalId(IUnitOfWork uow, int reversedEventId)
        {
            // The entries that record themselves as reversing the given entry.
            return WithLines(uow).Where(e => e.ReversedGeneralAccountingEventId == reversedEventId).ToList();
        }

        public IEnumerable<IBusinessEventBase> GetGeneralAccountingEventByTaxCodeId(IUnitOfWork uow, int taxCodeId)
        {
            return WithLines(uow).Where(e => e.GeneralAccountingEventLines.Any(l => l.TaxCodeId == taxCodeId)).ToList();
        }

        public IEnumerable<ISAPIGeneralAccountingEvent> GetEndOfYearAdjustmentTransactions(IUnitOfWork uow, DateTime startingDate, string[] memos)
        {
            // A null memo list becomes empty, so nothing matches.
            var memoList = (memos ?? new string[0]).ToList();
            // Only system entries dated on or after startingDate whose memo exactly equals one of
            // the memos.
            return WithLines(uow).Where(e => e.IsSystem && e.DateOccurred >= startingDate && memoList.Contains(e.Memo)).ToList();
        }
    }
}
