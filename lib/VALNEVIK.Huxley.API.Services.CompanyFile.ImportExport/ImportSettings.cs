using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What an import through the bridge reads: the kind of record the file holds, named by its subtype as the import
    /// settings of the import/export screens (and ExportFile) name it.
    /// </summary>
    public class ImportSettings
    {
        public ImportExportSubTypes ImportSubType { get; set; }
    }
}
