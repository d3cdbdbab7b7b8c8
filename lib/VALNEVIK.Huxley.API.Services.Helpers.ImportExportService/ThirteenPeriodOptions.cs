/*
 * Whether an export's criteria include or exclude a thirteenth period.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    public enum ThirteenPeriodOptions
    {
        Exclude,
        Include
    }
}
