/*
 * Loads, counts and edits receive money receipts, and builds new lines of each kind. Reads that
 * hand receipts back go through WithLines, so each receipt arrives with its lines loaded, while
 * counts and yes-or-no checks query tables alone. GetNewItem builds an unsaved receipt from a
 * template. The edit methods change loaded receipts in place and call no save themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CashReceiptEventRepository : BusinessEventRepositoryBase<CashReceiptEvent, ISAPICashReceiptEvent>, ICashReceiptEventRepository
    {
        /// <summary>
        /// Include makes Entity Framework Core load each receipt's CashReceiptEventLines in the
        /// same query, so callers can read the lines without another load.
        /// </summary>
        private static IQueryable<CashReceiptEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.CashReceiptEventLines);
        }

        public override ISAPICashReceiptEvent GetItemById(IUnitOfWork uow, int id)
        {
            // The result is null when no receipt has this id. RememberLoadedValues runs only on a
            // found receipt, after its lines are loaded.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            item?.RememberLoadedValues();
            return item;
        }

        public ICashReceiptEventLine GetNewLine()
        {
            return new CashReceiptEventLine();
        }

        public ICashReceiptEvent GetNewItem(VALNEVIK.Huxley.Services.API.Templates.ISAPICashReceiptEventTemplate template)
        {
            var source = (CashReceiptEventTemplate)template;
            // SourceTemplateId records which template the receipt came from. The receipt is not
            // added to any table here.
            var receipt = new CashReceiptEvent { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, receipt);
            foreach (var property in source.Properties)
            {
                // Template keys overwrite the same keys on the receipt, and keys the receipt
                // already had stay.
                receipt.Properties[property.Key] = property.Value;
            }
            foreach (var templateLine in source.Lines.Cast<CashReceiptEventLineTemplate>())
            {
                // Each template line becomes a receipt line, and lines for which EntityCopy.Line
                // returns null are dropped.
                var line = EntityCopy.Line<CashReceiptEventLineBase>(templateLine, "Template", "");
                if (line != null)
                {
                    receipt.Lines.Add(line);
                }
            }
            return receipt;
        }

        public ICashReceiptEventFinanceChargeLine GetNewFinanceChargeLine()
        {
            return new CashReceiptEventFinanceChargeLine();
        }

        public ICashReceiptEventAdjustmentLine GetNewAdjustmentLine()
        {
            return new CashReceiptEventAdjustmentLine();
        }

        /// <summary>
        /// This factory and the ones below each return one new, unsaved line of the bank deposit
        /// kind named in the method.
        /// </summary>
        public ICashReceiptEventBankDepositFromCashReceiptLine GetNewBankDepositFromCashReceiptLine()
        {
            return new CashReceiptEventBankDepositFromCashReceiptLine();
        }

        public ICashReceiptEventBankDepositFromCashPaymentLine GetNewBankDepositFromCashPaymentLine()
        {
            return new CashReceiptEventBankDepositFromCashPaymentLine();
        }

        public ICashReceiptEventBankDepositFromSaleLine GetNewBankDepositFromSaleLine()
        {
            return new CashReceiptEventBankDepositFromSaleLine();
        }

        public ICashReceiptEventBankDepositFromPurchaseLine GetNewBankDepositFromPurchaseLine()
        {
            return new CashReceiptEventBankDepositFromPurchaseLine();
        }

        public ICashReceiptEventBankDepositFromGeneralAccountingLine GetNewBankDepositFromGeneralAccountingLine()
        {
            return new CashReceiptEventBankDepositFromGeneralAccountingLine();
        }

        public ICashReceiptEventBankDepositFromBuildItemLine GetNewBankDepositFromBuildItemLine()
        {
            return new CashReceiptEventBankDepositFromBuildItemLine();
        }

        public ICashReceiptEventBankDepositFromInventoryAdjustmentLine GetNewBankDepositFromInventoryAdjustmentLine()
        {
            return new CashReceiptEventBankDepositFromInventoryAdjustmentLine();
        }

        public ICashReceiptEventBankDepositFromReceivePaymentLine GetNewBankDepositFromReceivePaymentLine()
        {
            return new CashReceiptEventBankDepositFromReceivePaymentLine();
        }

        public ICashReceiptEventBankDepositFromPayRefundLine GetNewBankDepositFromPayRefundLine()
        {
            return new CashReceiptEventBankDepositFromPayRefundLine();
        }

        public ICashReceiptEventBankDepositFromPayBillLine GetNewBankDepositFromPayBillLine()
        {
            return new CashReceiptEventBankDepositFromPayBillLine();
        }

        public ICashReceiptEventBankDepositFromReceiveRefundLine GetNewBankDepositFromReceiveRefundLine()
        {
            return new CashReceiptEventBankDepositFromReceiveRefundLine();
        }

        public ICashReceiptEventBankDepositFromTransferMoneyLine GetNewBankDepositFromTransferMoneyLine()
        {
            return new CashReceiptEventBankDepositFromTransferMoneyLine();
        }

        public bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int refundId)
        {
            // This is true when any receipt is connected to this refund through
            // ConnectedBusinessEventId.
            return Table(uow).Any(e => e.ConnectedBusinessEventId == refundId);
        }

        public bool IsIncludedInBankDeposit(IDataSession uow, ISAPIBusinessEvent businessEvent)
        {
            // A null event, or one with an id of zero or less, gives false without any query.
            if (businessEvent == null || businessEvent.Id <= 0)
            {
                return false;
            }

            var id = businessEvent.Id;
            // The event may be of any kind. It counts as deposited when some
            // CashReceiptEventBankDepositLine has its id as DepositedEventId.
            return ((HuxleyDataContext)uow).Set<CashReceiptEventBankDepositLine>().Any(l => l.DepositedEventId == id);
        }

        public int GetCashReceiptByJobIdCount(IDataSession ds, int jobId)
        {
            // The count runs in the query without loading receipts or lines, unlike
            // GetCashReceiptByJobId, which loads both.
            return Table(ds).Count(e => e.CashReceiptEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPICashReceiptEvent> GetCashReceiptByJobId(IDataSession ds, int jobId)
        {
            return WithLines(ds).Where(e => e.CashReceiptEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<IBusinessEventBase> GetCashReceiptByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return WithLines(ds).Where(e => e.CashReceiptEventLines.Any(l => l.TaxCodeId == taxCodeId)).ToList();
        }

        public IEnumerable<ISAPICashReceiptEvent> GetCashReceiptByPaymentMethodId(IDataSession ds, int paymentMethodId)
        {
            return WithLines(ds).Where(e => e.PaymentMethodId == paymentMethodId).ToList();
        }

        public IEnumerable<ISAPICashReceiptEvent> GetCashReceiptsByPayRefundIds(IDataSession ds, IEnumerable<int> payRefundIds)
        {
            // The ids are read into a list once, so the query's Contains works on a fixed list.
            // Receipts with no connected event never match, and an empty list gives an empty
            // result.
            var ids = payRefundIds.ToList();
            return WithLines(ds).Where(e => e.ConnectedBusinessEventId.HasValue && ids.Contains(e.ConnectedBusinessEventId.Value)).ToList();
        }

        public void RemoveReversalReferenceToEvent(IDataSession ds, int eventId)
        {
            // A receipt that matches through either field has both fields cleared. For example,
            // with eventId 5, a receipt holding 5 and 9 ends with null in both.
            foreach (var evt in Table(ds).Where(e => e.ReversedCashReceiptEventId == eventId || e.ReversalBusinessEventId == eventId).ToList())
            {
                evt.ReversedCashReceiptEventId = null;
                evt.ReversalBusinessEventId = null;
            }
        }

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // Ids with no receipt are skipped, and each found receipt gets the same action.
            foreach (var evt in Table(ds).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public bool UpdateReceiptAlreadyPrinted(IDataSession ds, int eventId, string receiptNumber)
        {
            var evt = Table(ds).FirstOrDefault(e => e.RecordID == eventId);
            // False tells the caller that no receipt has this id and nothing was changed.
            if (evt == null)
            {
                return false;
            }

            evt.ReceiptAlreadyPrinted = true;
            // The receipt's EventId is replaced by the printed receipt number.
            evt.EventId = receiptNumber;
            return true;
        }
    }
}
