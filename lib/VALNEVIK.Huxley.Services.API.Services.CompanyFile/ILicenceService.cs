namespace VALNEVIK.Huxley.Services.API.Services.CompanyFile
{
    /// <summary>
    /// The licence service's endpoint contract on the service side.
    /// </summary>
    public interface ILicenceService : VALNEVIK.Huxley.API.Services.CompanyFile.ILicenceService
    {
    }
}
