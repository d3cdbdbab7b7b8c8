/*
 * Which export field attribute is used: name, label, or None.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ImportExportAttributeName
    {
        None,
        Name,
        Label
    }
}
