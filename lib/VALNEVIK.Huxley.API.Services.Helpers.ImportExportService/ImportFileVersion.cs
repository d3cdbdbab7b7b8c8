/*
 * Whether an import file's version is Current or Unknown.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportFileVersion
    {
        Unknown,
        Current
    }
}
