/*
 * Serves custom list lookups, creation and delete checks through the base Repository, cast to
 * ICustomListRepository in each helper. Each public lookup calls Authorize, opens a unit of work
 * from CompanyFile with true, and passes that session to a private query helper that holds only
 * the repository call. The helpers return ISAPICustomList sequences. The public methods cast these
 * to ICustomList and copy them into lists before the session is disposed. PerformDeleteValidation
 * stops system lists from being deleted.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Security;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ICustomListService))]
    [Huxley.ServiceModel.EndpointContract(typeof(IIntCustomListService))]
    public class CustomListService : BusinessObjectService<ICustomList, ISAPICustomList>, ISAPICustomListService, IIntCustomListService
    {
        public CustomListService(ICompanyFile cf)
            : base(cf)
        { }
        #region ICustomListService Members

        public ICustomList GetCustomListByTypeIndex(CustomListType type, int index)
        {
            Authorize();
            using (IDataSession dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetCustomListByTypeIndexQuery(dataSession, type, index);
            }
        }
        /// <summary>
        /// Does no authorization of its own. It depends on its public caller having already called
        /// Authorize.
        /// </summary>
        private ICustomList GetCustomListByTypeIndexQuery(IDataSession ds, CustomListType type, int index)
        {
            return ((ICustomListRepository)Repository).GetCustomListByTypeIndex(ds, type, index);
        }

        public IEnumerable<ICustomList> GetCustomListByType(CustomListType type)
        {
            Authorize();
            using (IDataSession dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                // Cast and ToList run inside the using block, so the elements are read while the
                // session is open and the caller receives a finished list.
                return GetCustomListByTypeQuery(dataSession, type).Cast<ICustomList>().ToList();
            }
        }

        public IEnumerable<ICustomList> GetAllCustomLists()
        {
            Authorize();
            using (IDataSession dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAllCustomLists(dataSession).Cast<ICustomList>().ToList();
            }
        }

        /// <summary>
        /// Private overload of GetAllCustomLists, told apart from the public one by its
        /// IDataSession parameter. It returns the repository sequence without conversion.
        /// </summary>
        private IEnumerable<ISAPICustomList> GetAllCustomLists(IDataSession ds)
        {
            return ((ICustomListRepository)Repository).GetAllCustomLists(ds);
        }

        private IEnumerable<ISAPICustomList> GetCustomListByTypeQuery(IDataSession ds, CustomListType type)
        {
            return ((ICustomListRepository)Repository).GetCustomListByType(ds, type);
        }

        #endregion

        #region IIntCustomListService

        /// <summary>
        /// Creates a list for the type and index through the repository's GetNewItem after
        /// Authorize. No data session is opened.
        /// </summary>
        public ICustomList GetNewCustomList(CustomListType type, int index)
        {
            Authorize();
            return ((ICustomListRepository)Repository).GetNewItem(type, index);
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ICustomList itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            // A system list produces one result coded CannotDeleteSystemItem. Any other list
            // produces an empty result list, so nothing is raised against the delete.
            if (itemToDelete.IsSystem)
            {
                results.Add(new ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.CannotDeleteSystemItem
                });
            }
            return results;
        }
        #endregion

    }
}
