/*
 * What import settings do with records that match existing ones.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum DuplicateCheckMode
    {
        None,
        Reject,
        Update,
        UpdateExisting
    }
}
