/*
 * Source journal an export's criteria can pick, or All.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum SourceJournal
    {
        All,
        Disbursement,
        General,
        Inventory,
        Purchase,
        Receipt,
        Sale
    }
}
