using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API.Configuration;
using System.Data.Common;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// The host's side of the services: finds every class registered with RegisterProfiledType in this
    /// assembly, and hands out a new instance of the one that best fits a company file's product profile,
    /// built with the company file (or, for application-level services, with the application itself).
    /// </summary>
    public class Application : IApplication
    {
        private static readonly ProductCode[] AnyProduct =
        {
            ProductCode.Undefined, ProductCode.All, ProductCode.Any, ProductCode.ANY, ProductCode.WildCard,
            ProductCode.VALNEVIK_ANY, ProductCode.None, ProductCode.Unknown, ProductCode.Unspecified,
            ProductCode.Generic, ProductCode.Framework, ProductCode.CommonComponents
        };

        private static readonly ComplianceRegion[] AnyRegion =
        {
            ComplianceRegion.Undefined, ComplianceRegion.All, ComplianceRegion.AllRegion, ComplianceRegion.AllRegions,
            ComplianceRegion.Any, ComplianceRegion.ANY, ComplianceRegion.Default, ComplianceRegion.Generic,
            ComplianceRegion.Global, ComplianceRegion.International, ComplianceRegion.NonSpecific, ComplianceRegion.None,
            ComplianceRegion.NotApplicable, ComplianceRegion.Nothing, ComplianceRegion.Standard, ComplianceRegion.Universal,
            ComplianceRegion.Unknown, ComplianceRegion.Unspecified, ComplianceRegion.Worldwide
        };

        private static readonly Lazy<List<KeyValuePair<Type, RegisterProfiledTypeAttribute>>> Registrations =
            new Lazy<List<KeyValuePair<Type, RegisterProfiledTypeAttribute>>>(() => typeof(Application).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract)
                .SelectMany(t => t.GetCustomAttributes<RegisterProfiledTypeAttribute>(false)
                    .Select(a => new KeyValuePair<Type, RegisterProfiledTypeAttribute>(t, a)))
                .ToList());

        private static readonly ConcurrentDictionary<Type, List<KeyValuePair<Type, RegisterProfiledTypeAttribute>>> Candidates =
            new ConcurrentDictionary<Type, List<KeyValuePair<Type, RegisterProfiledTypeAttribute>>>();

        /// <summary>
        /// The classes registered for a service type that implement it (a class registered for it that does not,
        /// a placeholder of another profile, cannot be handed out); else any registered class that implements it.
        /// </summary>
        private static List<KeyValuePair<Type, RegisterProfiledTypeAttribute>> FindCandidates(Type serviceType)
        {
            var candidates = Registrations.Value.Where(r => r.Value.RegisteredType == serviceType && serviceType.IsAssignableFrom(r.Key)).ToList();
            return candidates.Count > 0 ? candidates : Registrations.Value.Where(r => serviceType.IsAssignableFrom(r.Key)).ToList();
        }

        public Version Version => typeof(Application).Assembly.GetName().Version;

        public ConfigurationSettings Settings { get; } = new ConfigurationSettings();

        IConfigurationSettings IApplication.ConfigurationSettings => Settings;

        public ApplicationLicence Licence { get; } = new ApplicationLicence();

        VALNEVIK.Huxley.API.Security.Licensing.IApplicationLicence IApplication.Licence => Licence;

        public int ActivationServiceTimeout { get; set; } = 60;

        /// <summary>
        /// Opens a company file on the connection, with the product profile that its licence records (none
        /// yet while the file is being made).
        /// </summary>
        public ICompanyFile GetCompanyFile(IConnection connection)
        {
            var sapiConnection = (ISAPIConnection)connection;
            return new CompanyFile(this, sapiConnection, ReadProductProfile(sapiConnection));
        }

        /// <summary>
        /// Opens a company file on the connection together with its key data, which the file's keys derive from.
        /// </summary>
        public ICompanyFile GetCompanyFileWithFileKeyData(IConnection connection)
        {
            var companyFile = (CompanyFile)GetCompanyFile(connection);
            using (var uow = companyFile.GetNewUnitOfWork(true))
            {
                companyFile.FileKeyData = new FileProfileRepository().GetCompanyFileKeyData(uow);
            }
            return companyFile;
        }

        /// <summary>
        /// A company file can be used when this application has every feature that the file uses.
        /// </summary>
        public CompanyFileUsabilityInfo CompanyFileCanBeUsed(long companyFileFeatureSetMask, long applicationFeatureSetMask)
        {
            return new CompanyFileUsabilityInfo(
                (companyFileFeatureSetMask & ~applicationFeatureSetMask) == 0,
                applicationFeatureSetMask,
                companyFileFeatureSetMask);
        }

        private static IProductProfile ReadProductProfile(ISAPIConnection connection)
        {
            using (var command = connection.DbConnection.CreateCommand())
            {
                command.Transaction = connection.CurrentTransaction;
                command.CommandText = "SELECT ComplianceRegion, ProductCode, IsEducation FROM Licence WHERE EXISTS "
                    + "(SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = 'Licence') ORDER BY RecordID LIMIT 1";
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return new ProductProfile((ComplianceRegion)reader.GetInt32(0), (ProductCode)reader.GetInt32(1), reader.GetBoolean(2));
                        }
                    }
                }
                catch (DbException)
                {
                    // A file without a licence table has no profile yet.
                }
            }
            return new ProductProfile();
        }

        public T CreateService<T>(ICompanyFile companyFile)
        {
            var candidates = Candidates.GetOrAdd(typeof(T), FindCandidates);
            if (candidates.Count == 0)
            {
                // The callers check for a service that is not there (e.g. payment methods keep their defaults).
                return default;
            }
            var profile = companyFile?.ProductProfile;
            var implementation = candidates.OrderByDescending(r => Fit(r.Value, profile)).First().Key;
            return (T)Construct(implementation, companyFile);
        }

        private static int Fit(RegisterProfiledTypeAttribute registration, IProductProfile profile)
        {
            if (profile == null)
            {
                return 0;
            }
            var product = registration.ProductCode == profile.ProductCode ? 2 : AnyProduct.Contains(registration.ProductCode) ? 1 : 0;
            var region = registration.ComplianceRegion == profile.ComplianceRegion ? 2 : AnyRegion.Contains(registration.ComplianceRegion) ? 1 : 0;
            return product + region;
        }

        private object Construct(Type implementation, ICompanyFile companyFile)
        {
            foreach (var constructor in implementation.GetConstructors().OrderBy(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.Length != 1)
                {
                    continue;
                }
                var parameterType = parameters[0].ParameterType;
                if (parameterType.IsAssignableFrom(typeof(Application)) && !parameterType.IsAssignableFrom(typeof(object)))
                {
                    return constructor.Invoke(new object[] { this });
                }
                if (companyFile != null && parameterType.IsInstanceOfType(companyFile))
                {
                    return constructor.Invoke(new object[] { companyFile });
                }
            }
            var empty = implementation.GetConstructor(Type.EmptyTypes);
            if (empty != null)
            {
                return empty.Invoke(null);
            }
            throw new InvalidOperationException("No constructor of " + implementation.FullName + " takes the company file or the application");
        }
    }
}
