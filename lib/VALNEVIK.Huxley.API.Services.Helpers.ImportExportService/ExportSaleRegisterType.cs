/*
 * Sale status an export's criteria can filter the sale register by.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ExportSaleRegisterType
    {
        All,
        Closed,
        Credit,
        Invoices,
        Open,
        Order,
        Quote
    }
}
