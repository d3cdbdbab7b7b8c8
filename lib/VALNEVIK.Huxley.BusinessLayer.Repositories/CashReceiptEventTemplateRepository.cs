/*
 * Turns a receive money receipt into a template and stores templates with their ordered lines.
 * CopyReceipt does the copying for both GetNewItem and Save2Template, and Save2Template empties
 * the template's lines first so the copy replaces them. Prepare runs before every Insert and
 * Update to set the grouping flag and line order. Update then deletes the stored lines the
 * template has dropped and saves the remaining ones.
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
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The receive money templates of a company file, with their lines.
    /// </summary>
    public class CashReceiptEventTemplateRepository : RepositoryBase<CashReceiptEventTemplate, ISAPICashReceiptEventTemplate>, ICashReceiptEventTemplateRepository
    {
        public ICashReceiptEventLineTemplate GetNewLine() => new CashReceiptEventLineTemplate();

        public ICashReceiptEventFinanceChargeLineTemplate GetNewFinanceChargeLine() => new CashReceiptEventFinanceChargeLineTemplate();

        /// <summary>
        /// A new template holding the receipt's account, payee, settings and lines, not saved yet.
        /// </summary>
        public ICashReceiptEventTemplate GetNewItem(ISAPICashReceiptEvent cashReceiptEvent)
        {
            var template = new CashReceiptEventTemplate();
            CopyReceipt((CashReceiptEvent)cashReceiptEvent, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the receipt holds: its account, payee, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPICashReceiptEvent cashReceiptEvent, ISAPICashReceiptEventTemplate template)
        {
            var target = (CashReceiptEventTemplate)template;
            // Emptying the lines first keeps the old lines from staying next to the copied ones.
            target.LineItems.Clear();
            CopyReceipt((CashReceiptEvent)cashReceiptEvent, target);
        }

        public IEnumerable<ISAPICashReceiptEventTemplate> GetCashReceiptTemplateByJobId(IDataSession ds, int jobId)
        {
            // This returns templates with any line on this job, read now by ToList; a job with no
            // lines gives an empty list.
            return Table(ds).Where(t => t.LineItems.Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPICashReceiptEventTemplate item)
        {
            Prepare((CashReceiptEventTemplate)item);
            base.Insert(uow, item);
        }

        /// <summary>
        /// Saves the template as it now is: lines it no longer has are deleted, the others saved with it.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPICashReceiptEventTemplate item)
        {
            var template = (CashReceiptEventTemplate)item;
            Prepare(template);
            // Only lines with a nonzero RecordID are already stored. For example, lines with ids
            // 3, 0 and 8 keep 3 and 8, and the new line is saved later.
            var kept = template.LineItems.Where(l => l.RecordID != 0).Select(l => l.RecordID).ToList();
            var lines = ((HuxleyDataContext)uow).GetTable<CashReceiptEventLineTemplate>();
            // Stored lines of this template missing from kept go to DeleteAllOnSubmit. With kept =
            // [3, 8] and stored rows 2, 3 and 8, row 2 is removed.
            lines.DeleteAllOnSubmit(lines.Where(l => l.CashReceiptEventTemplateId == template.RecordID && !kept.Contains(l.RecordID)).ToList());
            base.Update(uow, item);
            SaveLines(uow, template.LineItems);
        }

        private static void CopyReceipt(CashReceiptEvent receipt, CashReceiptEventTemplate template)
        {
            EntityCopy.Properties(receipt, template, "Name", "SaveChanges");
            foreach (var property in receipt.Properties)
            {
                // A receipt key replaces the same key on the template, and other template keys
                // stay as they are.
                template.Properties[property.Key] = property.Value;
            }
            foreach (var receiptLine in receipt.Lines.Cast<CashReceiptEventLineBase>())
            {
                var line = EntityCopy.Line<CashReceiptEventLineTemplate>(receiptLine, "Line", "LineTemplate");
                // A null from EntityCopy.Line means that receipt line gets no template line.
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void Prepare(CashReceiptEventTemplate template)
        {
            // The flag is true only when the key exists, its value is not null and ToBoolOrDefault
            // returns true. Otherwise it is false.
            template.GroupWithUndepositedFunds = template.Properties.TryGetValue(CashReceiptEventTemplate.GroupWithUndepositedFundsKey, out var group)
                && group != null && group.ToBoolOrDefault();
            // Each line's LineOrder is set to its index, so four lines get 0 to 3. A line that is
            // not a CashReceiptEventLineTemplate makes the cast throw.
            var lines = template.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                ((CashReceiptEventLineTemplate)lines[i]).LineOrder = i;
            }
        }
    }
}
