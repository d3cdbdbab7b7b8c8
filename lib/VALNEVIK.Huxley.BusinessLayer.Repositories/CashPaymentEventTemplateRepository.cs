/*
 * Turns a spend money payment into a template and stores templates with their ordered lines.
 * GetNewItem and Save2Template both run CopyPayment, which copies the payment's fields, property
 * bag and lines into the template. Insert and Update run Prepare before the base save, so the
 * grouping flag and line order match the template's current state. Update also deletes the stored
 * lines the template no longer holds, then saves the rest.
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
    /// The spend money templates of a company file, with their lines.
    /// </summary>
    public class CashPaymentEventTemplateRepository : RepositoryBase<CashPaymentEventTemplate, ISAPICashPaymentEventTemplate>, ICashPaymentEventTemplateRepository
    {
        public ICashPaymentEventLineTemplate GetNewLine() => new CashPaymentEventLineTemplate();

        public ICashPaymentEventFinanceChargeLineTemplate GetNewFinanceChargeLine() => new CashPaymentEventFinanceChargeLineTemplate();

        /// <summary>
        /// A new template holding the payment's account, payee, settings and lines, not saved yet.
        /// </summary>
        public ICashPaymentEventTemplate GetNewItem(ISAPICashPaymentEvent cashPaymentEvent)
        {
            var template = new CashPaymentEventTemplate();
            CopyPayment((CashPaymentEvent)cashPaymentEvent, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the payment holds: its account, payee, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPICashPaymentEvent cashPaymentEvent, ISAPICashPaymentEventTemplate template)
        {
            var target = (CashPaymentEventTemplate)template;
            // Without this Clear, the copied lines would be added after the old ones and the
            // template would hold both sets.
            target.LineItems.Clear();
            CopyPayment((CashPaymentEvent)cashPaymentEvent, target);
        }

        public IEnumerable<ISAPICashPaymentEventTemplate> GetCashPaymentTemplateByJobId(IUnitOfWork uow, int jobId)
        {
            // This returns templates with at least one line on this job. ToList runs the query
            // now, so an unknown job gives an empty list.
            return Table(uow).Where(t => t.LineItems.Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPICashPaymentEventTemplate item)
        {
            Prepare((CashPaymentEventTemplate)item);
            base.Insert(uow, item);
        }

        /// <summary>
        /// Saves the template as it now is: lines it no longer has are deleted, the others saved with it.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPICashPaymentEventTemplate item)
        {
            var template = (CashPaymentEventTemplate)item;
            Prepare(template);
            // These are the ids of lines already stored. New lines still have RecordID 0 and are
            // left out; lines with ids 4, 0 and 7 give kept = [4, 7].
            var kept = template.LineItems.Where(l => l.RecordID != 0).Select(l => l.RecordID).ToList();
            var lines = ((HuxleyDataContext)uow).GetTable<CashPaymentEventLineTemplate>();
            // Stored lines of this template whose id is not in kept go to DeleteAllOnSubmit. With
            // kept = [4, 7] and stored rows 4, 5 and 7, row 5 is the one removed.
            lines.DeleteAllOnSubmit(lines.Where(l => l.CashPaymentEventTemplateId == template.RecordID && !kept.Contains(l.RecordID)).ToList());
            base.Update(uow, item);
            SaveLines(uow, template.LineItems);
        }

        private static void CopyPayment(CashPaymentEvent payment, CashPaymentEventTemplate template)
        {
            EntityCopy.Properties(payment, template, "Name", "SaveChanges");
            foreach (var property in payment.Properties)
            {
                // Keys from the payment overwrite the same keys in the template, and keys only the
                // template has stay.
                template.Properties[property.Key] = property.Value;
            }
            foreach (var paymentLine in payment.Lines.Cast<CashPaymentEventLineBase>())
            {
                var line = EntityCopy.Line<CashPaymentEventLineTemplate>(paymentLine, "Line", "LineTemplate");
                // Lines for which EntityCopy.Line returns null are left out of the template.
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void Prepare(CashPaymentEventTemplate template)
        {
            // This is true only when the key is present, its value is not null and ToBoolOrDefault
            // gives true.
            template.GroupWithElectronicPayments = template.Properties.TryGetValue(CashPaymentEventTemplate.GroupWithElectronicPaymentsKey, out var group)
                && group != null && group.ToBoolOrDefault();
            // LineOrder becomes each line's position, so three lines get 0, 1 and 2. Every line
            // must be a CashPaymentEventLineTemplate, or the cast throws.
            var lines = template.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                ((CashPaymentEventLineTemplate)lines[i]).LineOrder = i;
            }
        }
    }
}
