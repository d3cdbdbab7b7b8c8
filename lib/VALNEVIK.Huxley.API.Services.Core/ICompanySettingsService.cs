using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// The company file's settings.
    /// </summary>
    public interface ICompanySettingsService : IService
    {
        ICompanySettings GetSettings();

        void SetSettings(ICompanySettings companySettings);
    }
}
