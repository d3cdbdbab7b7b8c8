using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// Where a company file's database is: its name, and the server and instance that hold it.
    /// </summary>
    public interface ICompanyFileSettings : IDomainObject
    {
        string DatabaseName { get; }

        string ServerName { get; }

        string InstanceName { get; }
    }
}
