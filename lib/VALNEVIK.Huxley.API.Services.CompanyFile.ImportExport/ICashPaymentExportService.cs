/*
 * Adds no members; exporting is done through the ExportData and ExportProgress of IExportService.
 */
namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    public interface ICashPaymentExportService : IExportService
    {
    }
}
