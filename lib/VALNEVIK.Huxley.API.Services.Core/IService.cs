namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// A service that works on one company file.
    /// </summary>
    public interface IService : IServiceBase
    {
        VALNEVIK.Huxley.API.Core.ICompanyFile CompanyFile { get; }
    }
}
