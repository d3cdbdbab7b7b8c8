/*
 * Record kinds that import and export settings can name, plus None and Empty.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportExportTypes
    {
        None,
        Empty,
        Accounts,
        Cards,
        Items,
        Jobs,
        Sales,
        Purchases,
        Activities,
        Journals,
        Payments,
        Receipts,
        TaxCodes,
        CustomLists,
        Timesheets
    }
}
