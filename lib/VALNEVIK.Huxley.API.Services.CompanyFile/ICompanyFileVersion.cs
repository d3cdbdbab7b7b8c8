using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Services.CompanyFile
{
    /// <summary>
    /// What a company file says of itself: the version of the product that made it, its product profile,
    /// its schema version and the features it uses.
    /// </summary>
    public interface ICompanyFileVersion
    {
        int VersionMajor { get; }

        int VersionMinor { get; }

        IProductProfile ProductProfile { get; }

        int SchemaMajorVersion { get; }

        int FeatureSetMask { get; }
    }
}
