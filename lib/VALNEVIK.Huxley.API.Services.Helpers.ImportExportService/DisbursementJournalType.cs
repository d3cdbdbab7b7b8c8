/*
 * Kinds of disbursement journal an export's criteria can pick, or All.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum DisbursementJournalType
    {
        All,
        CustomerRefunds,
        Disbursements,
        EmployeePaycheques,
        PayBills,
        SpendMoney,
        TransferMoney
    }
}
