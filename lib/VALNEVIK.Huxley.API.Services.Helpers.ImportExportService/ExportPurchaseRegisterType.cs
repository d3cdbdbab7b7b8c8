/*
 * Purchase status an export's criteria can filter the purchase register by.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ExportPurchaseRegisterType
    {
        All,
        Bills,
        Closed,
        Credit,
        Open,
        Order,
        Quote
    }
}
