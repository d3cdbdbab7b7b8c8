/*
 * Exposes read-only lookups of custom forms by name, type, category, several categories, name plus
 * category, or all of them. Every method follows the same order: call Authorize, open a fresh unit
 * of work from the company file, cast the inherited Repository to ICustomFormRepository and query
 * through that unit of work, then let the using block dispose the unit of work before returning.
 * No state is shared between calls beyond the company file given at construction.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ICustomFormService), ProductCode.Company, ComplianceRegion.None)]
    [EndpointContract(typeof(ICustomFormService))]
    public class CustomFormService : BusinessObjectService<ICustomForm, ISAPICustomForm>, ISAPICustomFormService, ICustomFormService
    {
        /// <summary>
        /// The company file supplies both the units of work opened on each call and, through the
        /// base class, the Repository that each query uses.
        /// </summary>
        public CustomFormService(ICompanyFile cf) : base(cf) { }

        public ICustomForm GetCustomFormByNameAndType(string formName, int? formType)
        {
            // Authorize runs before any unit of work is opened, so whatever it does on failure
            // happens before the repository is touched.
            this.Authorize();
            ICustomForm customForm = null;
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // The cast assumes the inherited Repository implements ICustomFormRepository and
                // throws InvalidCastException otherwise; the result is the single form the
                // repository returns for this name and type pair.
                customForm = ((ICustomFormRepository)Repository).GetCustomFormByNameAndType(uow, formName, formType);
            }
            return customForm;
        }

        public IEnumerable<ICustomForm> GetCustomFormsByType(int? formType)
        {
            this.Authorize();
            var customFormList = new List<ICustomForm>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // ToList forces the query to run while the unit of work is still open, so no lazy
                // sequence outlives its disposal; the empty list created above is simply replaced
                // here.
                customFormList = ((ICustomFormRepository)Repository).GetCustomFormsByType(uow, formType).ToList();
            }
            return customFormList;
        }

        public IEnumerable<ICustomForm> GetCustomFormsByCategory(int? formCategory)
        {
            this.Authorize();
            var customFormList = new List<ICustomForm>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                customFormList = ((ICustomFormRepository)Repository).GetCustomFormsByCategory(uow, formCategory).ToList();
            }
            return customFormList;
        }

        /// <summary>
        /// This overload hands the whole collection of categories to the repository in one call
        /// rather than looping over the single-category overload.
        /// </summary>
        public IEnumerable<ICustomForm> GetCustomFormsByCategory(IEnumerable<int?> formCategories)
        {
            this.Authorize();
            var customFormList = new List<ICustomForm>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                customFormList = ((ICustomFormRepository)Repository).GetCustomFormsByCategory(uow, formCategories).ToList();
            }
            return customFormList;
        }

        public IEnumerable<ICustomForm> GetAllCustomForms()
        {
            this.Authorize();
            var customFormList = new List<ICustomForm>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                customFormList = ((ICustomFormRepository)Repository).GetAllCustomForms(uow).ToList();
            }
            return customFormList;
        }
        public IEnumerable<ICustomForm> GetCustomFormsByNameAndCategory(string formName, int? formCategory)
        {
            this.Authorize();
            // This starts from null rather than an empty list, but ToList assigns a list before
            // returning unless the query throws.
            List<ICustomForm> customFormList = null;
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                customFormList = ((ICustomFormRepository)Repository).GetCustomFormsByNameAndCategory(uow, formName, formCategory).ToList();
            }
            return customFormList;
        }
    }
}
