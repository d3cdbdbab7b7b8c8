/*
 * Kinds of receipt journal an export's criteria can pick, or All.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ReceiptJournalType
    {
        All,
        Receipts,
        ReceiveMoney,
        ReceivePayments,
        SupplierRefunds
    }
}
