/*
 * Delimiter of an import or export file: tabs or commas.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportExportFormat
    {
        TabDelimited,
        CommaSeparated
    }
}
