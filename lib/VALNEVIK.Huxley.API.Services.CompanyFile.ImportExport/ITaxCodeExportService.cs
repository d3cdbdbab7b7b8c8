/*
 * IExportService plus one settable IsConsolidated flag for the tax code export.
 */
namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    public interface ITaxCodeExportService : IExportService
    {
        bool IsConsolidated { get; set; }
    }
}
