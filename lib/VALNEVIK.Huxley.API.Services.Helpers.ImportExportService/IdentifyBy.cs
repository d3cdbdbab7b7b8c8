/*
 * How existing records are matched: by name, identifier or record id, or None.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum IdentifyBy
    {
        None,
        Name,
        Identifier,
        RecordId
    }
}
