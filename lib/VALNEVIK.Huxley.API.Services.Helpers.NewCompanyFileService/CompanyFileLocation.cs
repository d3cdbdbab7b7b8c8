namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// Where a new company file is kept: on this computer, online, or both.
    /// </summary>
    public enum CompanyFileLocation
    {
        LocalOnly,
        CloudAndLocal,
        CloudBasedOnly,
        CloudOnly,
        Backup,
        OnDesktop
    }
}
