/*
 * Keeps general journal templates and their lines. A template is built or refilled from a journal
 * entry by copying matching properties and the tax-inclusive flag, with each entry line turned
 * into the template line class of the same name. Before each insert or update the lines are
 * numbered by position. An update also deletes the stored lines the template no longer holds, then
 * saves the template and its remaining lines.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The general journal templates of a company file, with their lines.
    /// </summary>
    public class GeneralAccountingEventTemplateRepository : RepositoryBase<GeneralAccountingEventTemplate, ISAPIGeneralAccountingEventTemplate>, IGeneralAccountingEventTemplateRepository
    {
        public IGeneralAccountingEventLineTemplate GetNewLine() => new GeneralAccountingEventLineTemplate();

        /// <summary>
        /// A new template holding the journal entry's settings and lines, not saved yet.
        /// </summary>
        public IGeneralAccountingEventTemplate GetNewItem(IGeneralAccountingEvent generalAccountingEvent)
        {
            var template = new GeneralAccountingEventTemplate();
            // The new template has no lines yet, so the copied lines are its only ones.
            CopyEntry((GeneralAccountingEvent)generalAccountingEvent, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the journal entry holds: its settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IDataSession ds, IGeneralAccountingEvent generalAccountingEvent, IGeneralAccountingEventTemplate template)
        {
            var target = (GeneralAccountingEventTemplate)template;
            // Clearing first makes the entry's lines replace the old ones instead of joining them;
            // the old rows leave the file only when Update later finds them missing.
            target.LineItems.Clear();
            CopyEntry((GeneralAccountingEvent)generalAccountingEvent, target);
        }

        public void Update(IDataSession ds, ISAPIGeneralAccountingEventTemplate template)
        {
            // The session must be a unit of work; the cast fails otherwise.
            Update((IUnitOfWork)ds, template);
        }

        public IEnumerable<ISAPIGeneralAccountingEventTemplate> GetGeneralAccountingTemplateByJobId(IDataSession ds, int jobId)
        {
            return Table(ds).Where(t => t.LineItems.Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPIGeneralAccountingEventTemplate item)
        {
            // Numbering before the insert stores LineOrder 0, 1, 2 and so on in list order.
            NumberLines((GeneralAccountingEventTemplate)item);
            base.Insert(uow, item);
        }

        /// <summary>
        /// Saves the template as it now is: lines it no longer has are deleted, the others saved with it.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPIGeneralAccountingEventTemplate item)
        {
            var template = (GeneralAccountingEventTemplate)item;
            NumberLines(template);
            // A line with RecordID 0 is not stored yet; kept holds the ids of stored lines the
            // template still has.
            var kept = template.LineItems.Where(l => l.RecordID != 0).Select(l => l.RecordID).ToList();
            var lines = ((HuxleyDataContext)uow).GetTable<GeneralAccountingEventLineTemplate>();
            lines.DeleteAllOnSubmit(lines.Where(l => l.GeneralAccountingEventTemplateId == template.RecordID && !kept.Contains(l.RecordID)).ToList());
            base.Update(uow, item);
            // Lines are saved after the template itself.
            SaveLines(uow, template.LineItems);
        }

        private static void CopyEntry(GeneralAccountingEvent entry, GeneralAccountingEventTemplate template)
        {
            // Name and SaveChanges are left out in addition to the key properties.
            EntityCopy.Properties(entry, template, "Name", "SaveChanges");
            // When the entry has no such property, TaxInclusiveAmounts keeps whatever value the
            // template had.
            if (entry.Properties.TryGetValue(EventPropertyKeys.IsTaxInclusiveOnScreen, out var taxInclusive))
            {
                template.TaxInclusiveAmounts = new PropertyObject(taxInclusive).ToBoolOrDefault();
            }
            foreach (var entryLine in entry.Lines.Cast<GeneralAccountingEventLine>())
            {
                // Replacing "Line" with "LineTemplate" maps GeneralAccountingEventLine to
                // GeneralAccountingEventLineTemplate; a line with no matching class is skipped.
                var line = EntityCopy.Line<GeneralAccountingEventLineTemplate>(entryLine, "Line", "LineTemplate");
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void NumberLines(GeneralAccountingEventTemplate template)
        {
            // LineOrder becomes the line's zero-based index.
            var lines = template.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                ((GeneralAccountingEventLineTemplate)lines[i]).LineOrder = i;
            }
        }
    }
}
