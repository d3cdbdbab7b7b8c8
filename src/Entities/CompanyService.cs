using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ExportFunctions;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Core.Context;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// This class is a service object containing methods for acting on Company objects.
    /// </summary>
    [RegisterProfiledType(typeof(ICompanyService), ProductCode.All | ProductCode.ClientLite, ComplianceRegion.All)]
    [EndpointContract(typeof(ICompanyService))]
    public class CompanyService : BusinessObjectService<ICompany, ISAPICompany>, ICompanyService
    {
        /// <summary>
        /// Initialises a new instance of <see cref="CompanyService"/>.
        /// </summary>
        /// <param name="cf">A valid reference to an active company file.</param>
        public CompanyService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Fetches the requested Company object by it's id.
        /// </summary>
        /// <param name="id">The id of the Company object to be retrieved.</param>
        /// <returns>A read-only reference to the requested object.</returns>
        public ICompany GetCompanyById(int id)
        {
            // The unit of work is disposed when the call returns, so the item it hands back is no
            // longer bound to an open session.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                return Repository.GetItemById(ds, id);
            }
        }

        /// <summary>
        /// Fetches the basic Company object (which is always Id 1).
        /// </summary>
        /// <returns>A read-only reference to the requested object.</returns>
        public ICompany GetCompany()
        {
            // Only the company record with id 1 is read.
            return GetCompanyById(1);
        }

        /// <summary>
        /// Gets the interface validation rules for the given type from the validation service.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            // The cast throws InvalidCastException if the validation service does not implement
            // ISAPIValidationService.
            return ((ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile))
                .GetInterfaceValidationRules(t);
        }
    }
}
