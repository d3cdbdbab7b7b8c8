/*
 * Direction of an import/export run, or None.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportExportOperation
    {
        None,
        Import,
        Export
    }
}
