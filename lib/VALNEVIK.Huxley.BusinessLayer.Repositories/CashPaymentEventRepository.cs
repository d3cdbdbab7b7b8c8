/*
 * Reads, creates and updates cash payment events and their lines. Single reads include the lines,
 * mark the event loaded and remember its values. New payments can be copied from a template, and
 * the link to that template is kept. Lookups cover job, tax code, connected payment or refund, and
 * duplicate cheque number. Updates change tracked events for the unit of work to save, except the
 * reimbursed mark, which submits at once.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CashPaymentEventRepository : BusinessEventRepositoryBase<CashPaymentEvent, ISAPICashPaymentEvent>, ICashPaymentEventRepository
    {
        /// <summary>
        /// Shared by reads that need the lines: the single read, the job lookup, the tax-code
        /// lookup and the connected-event lookups.
        /// </summary>
        private static IQueryable<CashPaymentEvent> WithLines(IUnitOfWork uow)
        {
            return Table(uow).Include(e => e.CashPaymentEventLines);
        }

        public override ISAPICashPaymentEvent GetItemById(IUnitOfWork uow, int id)
        {
            // GetItemById in BusinessEventRepositoryBase is bypassed so that the lines can be
            // included. As a result, MarkLoaded is not called here.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // A missing id returns null instead of throwing.
            item?.RememberLoadedValues();
            return item;
        }

        public ICashPaymentEventLine GetNewLine()
        {
            return new CashPaymentEventLine();
        }

        public ICashPaymentEvent GetNewItem(ISAPICashPaymentEventTemplate template)
        {
            var source = (CashPaymentEventTemplate)template;
            // SourceTemplateId keeps the template link, which BusinessEventBaseRepository clears
            // when the template's references are removed.
            var payment = new CashPaymentEvent { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, payment);
            // Properties are copied key by key, so a template entry overwrites any entry with the
            // same key that the copy step has already set.
            foreach (var property in source.Properties)
            {
                payment.Properties[property.Key] = property.Value;
            }
            foreach (var templateLine in source.Lines.Cast<CashPaymentEventLineTemplate>())
            {
                // Template lines for which EntityCopy.Line returns null are left out of the
                // payment.
                var line = EntityCopy.Line<CashPaymentEventLineBase>(templateLine, "Template", "");
                if (line != null)
                {
                    payment.Lines.Add(line);
                }
            }
            return payment;
        }

        public ICashPaymentEventFinanceChargeLine GetNewFinanceChargeLine()
        {
            return new CashPaymentEventFinanceChargeLine();
        }

        public ICashPaymentEventElectronicPaymentFromCashPaymentLine GetNewElectronicPaymentFromCashPaymentLine()
        {
            return new CashPaymentEventElectronicPaymentFromCashPaymentLine();
        }

        public ICashPaymentEventElectronicPaymentFromPayBillLine GetNewElectronicPaymentFromPayBillLine()
        {
            return new CashPaymentEventElectronicPaymentFromPayBillLine();
        }

        public ICashPaymentEventElectronicPaymentFromEmployeePaymentLine GetNewElectronicPaymentFromEmployeePaymentLine()
        {
            return new CashPaymentEventElectronicPaymentFromEmployeePaymentLine();
        }

        public ICashPaymentEventElectronicPaymentFromPayLiabilityLine GetNewElectronicPaymentFromPayLiabilityLine()
        {
            return new CashPaymentEventElectronicPaymentFromPayLiabilityLine();
        }

        public ICashPaymentEventAdjustmentLine GetNewAdjustmentLine()
        {
            return new CashPaymentEventAdjustmentLine();
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Payments that reverse this event lose their link; the change is saved with the unit
            // of work.
            foreach (var evt in Table(uow).Where(e => e.ReversedCashPaymentEventId == eventId).ToList())
            {
                evt.ReversedCashPaymentEventId = null;
            }
        }

        public int GetCashPaymentByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts payments, not lines, so a payment with several lines on the job counts once.
            return Table(uow).Count(e => e.CashPaymentEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPICashPaymentEvent> GetCashPaymentByJobId(IUnitOfWork uow, int jobId)
        {
            return WithLines(uow).Where(e => e.CashPaymentEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<IBusinessEventBase> GetCashPaymentByTaxCodeId(IUnitOfWork uow, int taxCodeId)
        {
            return WithLines(uow).Where(e => e.CashPaymentEventLines.Any(l => l.TaxCodeId == taxCodeId)).ToList();
        }

        /// <summary>Another payment out of the same account carries the event's number.</summary>
        public bool IsDuplicateChequeExists(IUnitOfWork uow, ISAPIBaseTransferEvent evt)
        {
            // A null event or empty number cannot be a duplicate, so the method returns false
            // without querying.
            if (evt == null || string.IsNullOrEmpty(evt.EventId))
            {
                return false;
            }

            var number = evt.EventId;
            var accountId = evt.AccountId;
            var id = evt.Id;
            // The event's own record is excluded so that it is not counted against itself. A
            // number reused under a different account is not a duplicate.
            return Table(uow).Any(e => e.RecordID != id && e.AccountId == accountId && e.EventId == number);
        }

        /// <summary>The payments made from the customer payments (connected to them).</summary>
        public IEnumerable<ISAPICashPaymentEvent> GetCashPaymentsByPaymentIds(IUnitOfWork uow, IEnumerable<int> paymentIds)
        {
            // Payment ids and refund ids are both matched against ConnectedBusinessEventId, so
            // this delegates.
            return GetCashPaymentsByPayRefundIds(uow, paymentIds);
        }

        public bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int payRefundId)
        {
            // True when any cash payment is connected to the refund.
            return Table(uow).Any(e => e.ConnectedBusinessEventId == payRefundId);
        }

        /// <summary>The payments made for the refunds (connected to them).</summary>
        public IEnumerable<ISAPICashPaymentEvent> GetCashPaymentsByPayRefundIds(IUnitOfWork uow, IEnumerable<int> payRefundIds)
        {
            var ids = payRefundIds.ToList();
            // HasValue is tested before .Value, so unconnected payments are skipped; an empty id
            // list gives an empty list.
            return WithLines(uow).Where(e => e.ConnectedBusinessEventId.HasValue && ids.Contains(e.ConnectedBusinessEventId.Value)).ToList();
        }

        public bool IsIncludedInElectronicPayment(IUnitOfWork uow, ISAPICashPaymentEvent evt)
        {
            // An id of zero or less gives false without querying.
            if (evt == null || evt.Id <= 0)
            {
                return false;
            }

            var id = evt.Id;
            // Looks for any electronic-payment line that points at this payment.
            return ((DataAccessLayer.HuxleyDataContext)uow).Set<CashPaymentEventElectronicPaymentFromCashPaymentLine>().Any(l => l.CashPaymentEventId == id);
        }

        public void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId)
        {
            SetReimbursed(uow, eventId, lineId, true);
        }

        public void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId)
        {
            SetReimbursed(uow, eventId, lineId, false);
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // The ids are listed once so that the query compares against a fixed list; ids with no
            // event are ignored.
            var ids = eventIds.ToList();
            foreach (var evt in Table(uow).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        /// <summary>Marks the payment's cheque printed under the number; null when there is no such payment.</summary>
        public int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber)
        {
            // Null here tells the caller that no payment had the id, and nothing is changed.
            var evt = Table(uow).FirstOrDefault(e => e.RecordID == eventId);
            if (evt == null)
            {
                return null;
            }

            evt.ChequeAlreadyPrinted = true;
            // The cheque number replaces the event's number, and the payment's account id is
            // returned.
            evt.EventId = chequeNumber;
            return evt.AccountId;
        }

        /// <summary>Sets the line's reimbursed mark and saves it (the callers' unit of work submits nothing).</summary>
        private static void SetReimbursed(IUnitOfWork uow, int eventId, int lineId, bool reimbursed)
        {
            // The line must belong to the given event, so a line id under another event is not
            // touched.
            var line = ((DataAccessLayer.HuxleyDataContext)uow).Set<CashPaymentEventLineBase>()
                .FirstOrDefault(l => l.CashPaymentEventID == eventId && l.RecordID == lineId);
            if (line == null)
            {
                // A missing line returns quietly and nothing is submitted.
                return;
            }

            line.IsReimbursed = reimbursed;
            // Unlike the other updates here, this submits the unit of work at once, saving every
            // pending change it holds, not only this line.
            uow.SubmitChanges();
        }
    }
}
