/*
 * Holds what a company file reports about itself as five read-only values. The constructor is the
 * only place they are set, so an instance never changes after it is built.
 */
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Services.CompanyFile
{
    /// <summary>
    /// What a company file says of itself, as read from it.
    /// </summary>
    public class CompanyFileVersion : ICompanyFileVersion
    {
        /// <summary>
        /// No argument is checked, so a null productProfile or any mask value is kept exactly as
        /// passed.
        /// </summary>
        public CompanyFileVersion(int versionMajor, int versionMinor, IProductProfile productProfile, int schemaMajorVersion, int featureSetMask)
        {
            VersionMajor = versionMajor;
            VersionMinor = versionMinor;
            ProductProfile = productProfile;
            SchemaMajorVersion = schemaMajorVersion;
            FeatureSetMask = featureSetMask;
        }

        public int VersionMajor { get; }

        public int VersionMinor { get; }

        public IProductProfile ProductProfile { get; }

        public int SchemaMajorVersion { get; }

        public int FeatureSetMask { get; }
    }
}
