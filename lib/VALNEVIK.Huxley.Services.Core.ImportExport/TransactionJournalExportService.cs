/*
 * Supplies journal transactions for export, filtered by date and by the journal they were posted
 * from. The journal name in the third criterion is looked up in a fixed table of source journal
 * types. A transaction passes when its SourceJournalType is in that entry, or when the name is
 * "All".
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Entities;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Exports the journal transactions [FromDate, ToDate, journal] dated in the range and posted by the journal
    /// named ("All", "General", "Sales", "Disbursements", "Spend Money", "Receipts"...).
    /// </summary>
    [RegisterProfiledType(typeof(ITransactionJournalExportService))]
    public class TransactionJournalExportService : ExportServiceBase<IJournalTransaction>, ITransactionJournalExportService
    {
        /// <summary>
        /// Broad names gather several types; for example "Receipts" holds the three types that
        /// "Receive Money", "Receive Payments" and "Supplier Refunds" each hold alone. Keys match
        /// with the default comparer, so case counts.
        /// </summary>
        private static readonly Dictionary<string, SourceJournalType[]> Journals = new Dictionary<string, SourceJournalType[]>
        {
            { "General", new[] { SourceJournalType.GeneralJournal } },
            { "Sales", new[] { SourceJournalType.SaleJournal, SourceJournalType.ARViceInvoice } },
            { "Purchases", new[] { SourceJournalType.Purchase, SourceJournalType.ReceiveItems, SourceJournalType.SettlePurchaseReturnEvent } },
            { "Inventory", new[] { SourceJournalType.Inventory, SourceJournalType.InventoryAdjustment } },
            { "Disbursements", new[] { SourceJournalType.CashPayments, SourceJournalType.PayBill, SourceJournalType.AR, SourceJournalType.Payment, SourceJournalType.PayLiability, SourceJournalType.Banking, SourceJournalType.EventTransaction } },
            { "Spend Money", new[] { SourceJournalType.CashPayments } },
            { "Pay Bills", new[] { SourceJournalType.PayBill } },
            { "Customer Refunds", new[] { SourceJournalType.AR } },
            { "Employee Paycheques", new[] { SourceJournalType.Payment } },
            { "Transfer Money", new[] { SourceJournalType.Banking } },
            { "Receipts", new[] { SourceJournalType.Receipt, SourceJournalType.PaymentReceived, SourceJournalType.ReceiveRefund } },
            { "Receive Money", new[] { SourceJournalType.Receipt } },
            { "Receive Payments", new[] { SourceJournalType.PaymentReceived } },
            { "Supplier Refunds", new[] { SourceJournalType.ReceiveRefund } },
        };

        public TransactionJournalExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<IJournalTransaction> GetRecords(object[] criterias)
        {
            // The journal transactions have no registered service; the journal service makes its own the same way.
            var transactions = new JournalTransactionService(CompanyFile).GetAllItems();
            // Fewer than three criteria skip both the date and the journal filter.
            if (criterias.Length < 3)
                return transactions;
            SourceJournalType[] journals;
            // A null name is looked up as an empty string, because a Dictionary key can't be null.
            // Any name not in the table leaves journals null, "All" included.
            Journals.TryGetValue((string)criterias[2] ?? string.Empty, out journals);
            // "All" is tested first, so it passes every dated transaction although it is not a
            // key. Any other unknown name matches nothing. Example: "Pay Bills" keeps only PayBill
            // transactions.
            return transactions.Where(t => InRange(t, "DateOccurred", criterias[0], criterias[1])
                                           && ((string)criterias[2] == "All" || (journals != null && journals.Contains(t.SourceJournalType))));
        }
    }
}
