namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// Helps fill in the settings of a new company file.
    /// </summary>
    public interface INewCompanyFileSettingsHelper
    {
    }
}
