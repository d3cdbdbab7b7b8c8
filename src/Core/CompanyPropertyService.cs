/*
 * Stores, reads, creates and deletes named company properties for a company file. Each public call
 * runs Authorize and then opens its own unit of work around the property repository call. The
 * private insert and update overloads take an open unit of work so the list variants can share one
 * across items. Entities passed in are cast to ISAPICompanyProperty and cloned, and the clone is
 * what reaches the repository and is returned. Enum-keyed lookups turn a KnownCompanyProperty into
 * a name and reuse the name lookup.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using ICompanyPropertyService = VALNEVIK.Huxley.API.Services.Core.ICompanyPropertyService;

namespace VALNEVIK.Huxley.Services.Core
{
    [EndpointContract(typeof(ICompanyPropertyService))]
    [RegisterProfiledType(typeof(ICompanyPropertyService), ProductCode.AccOutcome, ComplianceRegion.AU)]
    public class CompanyPropertyService : Service, ICompanyPropertyService
    {
        public CompanyPropertyService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// Fetched from the repository factory on every access with no caching. The factory is
        /// keyed by the ISAPICompanyProperty entity type, and the result is cast, so the cast
        /// throws InvalidCastException if that repository is not an ICompanyPropertyRepository.
        /// </summary>
        private ICompanyPropertyRepository CompanyPropertyRepository
        {
            get { return (ICompanyPropertyRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICompanyProperty>(); }
        }

        public ICompanyProperty UpdateProperty(ICompanyProperty companyProperty)
        {
            Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return UpdateProperty(uow, companyProperty);
            }
        }

        /// <summary>
        /// Attaches a clone of the given property to the caller's unit of work and submits at once,
        /// so every call commits its own change. The argument must implement ISAPICompanyProperty
        /// or the cast throws.
        /// </summary>
        private ICompanyProperty UpdateProperty(IUnitOfWork uow, ICompanyProperty companyProperty)
        {

            var prop = ((ISAPICompanyProperty)companyProperty).Clone();
            CompanyPropertyRepository.Attach(uow, prop);
            uow.SubmitChanges();
            return prop;
        }

        public IEnumerable<ICompanyProperty> UpdateProperties(IEnumerable<ICompanyProperty> companyProperties)
        {
            Authorize();
            List<ICompanyProperty> returnList = new List<ICompanyProperty>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // AddRange enumerates the lazy Select here, while the unit of work is still open.
                // The private UpdateProperty submits each item as it is reached, so an exception
                // on one item comes after the earlier items' SubmitChanges calls have already run.
                returnList.AddRange(companyProperties.Select(i => UpdateProperty(uow, i)));
            }
            return returnList;
        }

        public ICompanyProperty GetPropertyByName(string propertyName)
        {
            Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyPropertyRepository.GetPropertyByName(uow, propertyName);
            }
        }

        public IEnumerable<ICompanyProperty> GetAllProperties()
        {
            Authorize();
            using(var uow = CompanyFile.GetNewUnitOfWork())
            {
                // ToList runs the query before the using block disposes the unit of work, so the
                // caller gets a filled list rather than a deferred query tied to a disposed unit
                // of work.
                return CompanyPropertyRepository.GetAllProperties(uow).ToList();
            }
        }
        
        public ICompanyProperty InsertProperty(ICompanyProperty companyProperty)
        {
            Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var ret = InsertProperty(uow, companyProperty);
                uow.SubmitChanges();
                return ret;
            }
        }

        /// <summary>
        /// Unlike the private UpdateProperty, this overload does not submit; both of its callers
        /// call SubmitChanges once after inserting.
        /// </summary>
        private ICompanyProperty InsertProperty(IUnitOfWork uow, ICompanyProperty companyProperty)
        {
            var prop = ((ISAPICompanyProperty)companyProperty).Clone();
            CompanyPropertyRepository.Insert(uow, prop);
            return prop;
        }

        public IEnumerable<ICompanyProperty> InsertProperties(IEnumerable<ICompanyProperty> companyProperties)
        {
            Authorize();
            IEnumerable<ICompanyProperty> retList;
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // ToList forces every insert to run before the single SubmitChanges, so the whole
                // batch is submitted together rather than item by item as in UpdateProperties.
                retList = companyProperties.Select(t => InsertProperty(uow, t)).ToList();
                uow.SubmitChanges();
            }
            return retList;
        }

        public void DeleteProperty(string companyPropertyName)
        {
            Authorize();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                var prop = CompanyPropertyRepository.GetPropertyByName(uow, companyPropertyName);
                CompanyPropertyRepository.Delete(uow, (ISAPICompanyProperty)prop);
                uow.SubmitChanges();
            }
        }

        public ICompanyPropertyInt GetNewCompanyPropertyInt(string name, Int32 value)
        {
            Authorize();
            // A null or empty name returns null after Authorize has run but before any unit of
            // work is opened. The four sibling GetNewCompanyProperty methods below follow the same
            // pattern.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyPropertyRepository.GetNewCompanyPropertyInt(uow, name, value);
            }
        }

        public ICompanyPropertyString GetNewCompanyPropertyString(string name, string value)
        {
            Authorize();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyPropertyRepository.GetNewCompanyPropertyString(uow, name, value);
            }
        }

        public ICompanyPropertyBool GetNewCompanyPropertyBool(string name, bool value)
        {
            Authorize();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyPropertyRepository.GetNewCompanyPropertyBool(uow, name, value);
            }
        }

        public ICompanyPropertyDateTime GetNewCompanyPropertyDateTime(string name, DateTime value)
        {
            Authorize();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyPropertyRepository.GetNewCompanyPropertyDateTime(uow, name, value);
            }
        }

        public ICompanyPropertyFloat GetNewCompanyPropertyFloat(string name, float value)
        {
            Authorize();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanyPropertyRepository.GetNewCompanyPropertyFloat(uow, name, value);
            }
        }

        /// <summary>
        /// Has no Authorize call of its own; authorization happens inside GetPropertyByName, which
        /// it calls with the name derived from the enum value.
        /// </summary>
        public ICompanyProperty GetProperty(KnownCompanyProperty companyProperty)
        {
            var prop = GetPropertyName(companyProperty);
            return GetPropertyByName(prop);
        }

        /// <summary>
        /// The stored property name is whatever GetEnumDescription returns for the enum value, so
        /// changing that description changes which property GetProperty finds.
        /// </summary>
        public string GetPropertyName(KnownCompanyProperty companyProperty)
        {
            return companyProperty.GetEnumDescription();
        }
    }
}
