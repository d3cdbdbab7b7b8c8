/*
 * Whether a file's first line holds column headers or data.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportExportFirstLine
    {
        Header,
        Data
    }
}
