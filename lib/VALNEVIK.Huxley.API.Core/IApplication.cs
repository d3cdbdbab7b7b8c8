using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The host's entry point: hands out the services registered for a company file's product profile.
    /// </summary>
    public interface IApplication
    {
        T CreateService<T>(ICompanyFile validationCompanyResource);

        IConfigurationSettings ConfigurationSettings { get; }

        VALNEVIK.Huxley.API.Security.Licensing.IApplicationLicence Licence { get; }

        /// <summary>
        /// Seconds to wait for the activation server.
        /// </summary>
        int ActivationServiceTimeout { get; }

        Version Version { get; }

        ICompanyFile GetCompanyFile(IConnection connection);

        ICompanyFile GetCompanyFileWithFileKeyData(IConnection connection);

        CompanyFileUsabilityInfo CompanyFileCanBeUsed(long companyFileFeatureSetMask, long applicationFeatureSetMask);
    }
}
