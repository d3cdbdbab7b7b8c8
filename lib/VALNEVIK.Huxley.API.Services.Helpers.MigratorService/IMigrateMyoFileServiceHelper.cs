using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.MigratorService
{
    /// <summary>
    /// Settings and their rules for migrating an older company file.
    /// </summary>
    public interface IMigrateMyoFileServiceHelper : IValidator
    {
        IMigrateMyoFileSettings GetMigrateMyoFileSettings();
    }
}
