/*
 * Provides authorized lookups and creation for custom fields on top of the base service's
 * Repository, which each call casts to ICustomFieldRepository. Each public lookup calls Authorize,
 * opens a unit of work from CompanyFile with the argument true, and runs its query inside that
 * unit of work. The private overloads take an existing data session, so a query can run in a
 * session the caller already holds. PerformDeleteValidation stops system fields from being
 * deleted.
 */
using System.Collections.Generic;
using System.Linq;
using Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Security;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ICustomFieldService))]
    [Huxley.ServiceModel.EndpointContract(typeof(IIntCustomFieldService))]
    public class CustomFieldService : BusinessObjectService<ICustomField, ISAPICustomField>, IIntCustomFieldService
    {
        public CustomFieldService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// Session-taking overload behind the public lookup. It runs against whatever session it is
        /// handed and leaves opening and disposing that session to the caller.
        /// </summary>
        private ICustomField GetCustomFieldByTypeIndex(IDataSession ds, CustomFieldType type, int index)
        {
            Authorize();
            return ((ICustomFieldRepository)Repository).GetCustomFieldByTypeIndex(ds, type, index);
        }

        private IEnumerable<ICustomField> GetCustomFieldByType(IDataSession ds, CustomFieldType type)
        {
            Authorize();
            // Cast converts the repository's sequence to ICustomField lazily, so no element is
            // converted until a caller enumerates it.
            return ((ICustomFieldRepository)Repository).GetCustomFieldByType(ds, type).Cast<ICustomField>();
        }

        #region  ICustomFieldService Members
        public ICustomField GetCustomFieldByTypeIndex(CustomFieldType type, int index)
        {
            Authorize();
            using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetCustomFieldByTypeIndex(unitOfWork, type, index);
            }
        }

        public IEnumerable<ICustomField> GetAllCustomFields()
        {
            Authorize();
            using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return ((ICustomFieldRepository)Repository).GetAllCustomFields(unitOfWork);
            }
        }

        public IEnumerable<ICustomField> GetCustomFieldByType(CustomFieldType type)
        {
            Authorize();
            using (IUnitOfWork unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList reads every element while the unit of work is still open, so the returned
                // list does not depend on the session that the using block disposes.
                return GetCustomFieldByType(unitOfWork, type).ToList();
            }
        }
        #endregion

        #region IIntCustomFieldService

        /// <summary>
        /// Builds a new field for the given type and index through the repository's GetNewItem. No
        /// unit of work is opened here.
        /// </summary>
        public ICustomField GetNewCustomField(CustomFieldType type, int index)
        {
            Authorize();
            return ((ICustomFieldRepository)Repository).GetNewItem(type, index);
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ICustomField itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            // Only system fields are blocked. A non-system field yields an empty list, and a
            // system field yields a single result coded CannotDeleteSystemCustomField.
            if (itemToDelete.IsSystem)
            {
                results.Add(new ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.CannotDeleteSystemCustomField
                });
            }
            return results;
        }
        #endregion
    }
}
