namespace VALNEVIK.Huxley.Services.Entities
{
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// The service class for Tag tableSet business object
    /// </summary>
    [RegisterProfiledType(typeof(ITagService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntTagService))]
    public class TagService : BusinessObjectService<ITag, ISAPITag>, ISAPITagService
    {
        /// <summary>
        /// Initialize a new instance of this class into the specified "unit of work".
        /// </summary>
        /// <param name="cf">An reference to the company file that this service operates in.</param>
        public TagService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Confirm whether the specified Tag can be deleted.
        /// </summary>
        /// <param name="ds">The data session in which this method executes.</param>
        /// <param name="itemToDelete">Tag instance to check for deletion.</param>
        /// <returns>Validation results.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ITag itemToDelete)
        {
            // An empty list means the tag may be deleted; each entry added blocks the deletion
            // with its code.
            List<IValidationResult> results = new List<IValidationResult>();

            // The cast to Tag is required because IsSystem is read from the concrete Tag class; an
            // item of any other ITag type throws InvalidCastException here instead of returning a
            // result.
            if (((Tag)itemToDelete).IsSystem)
            {
                var invalidWithSystemTag = new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.AttemptingToDeleteSystemTag
                };

                results.Add(invalidWithSystemTag);
            }

            return results;
        }

        /// <summary>
        /// Returns an empty tag, ready for adding.
        /// </summary>
        /// <param name="name">The name of the tag to create</param>
        public ITag GetNewTag(string name)
        {
            this.Authorize();
            // The repository is cast to ITagRepository because name-based creation and lookup are
            // defined there, not on the base service's repository type.
            return ((ITagRepository)this.Repository).GetNewItem(name);
        }

        /// <summary>
        /// Returns the specified tag, based on name and ignoring case.
        /// </summary>
        /// <param name="name">the name of the tag to find.</param>
        public ITag GetTagByName(string name)
        {
            this.Authorize();
            // The unit of work is created and disposed within this call, so the returned tag
            // outlives the session that loaded it.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // This overload authorizes again, so the access check runs twice on this path.
                return this.GetTagByName(uow, name);
            }            
        }

        /// <summary>
        /// Returns the specified tag, based on name and ignoring case.
        /// </summary>
        /// <param name="ds">The data session to retrieve the tag within</param>
        /// <param name="name">the name of the tag to find.</param>
        public ITag GetTagByName(IDataSession ds, string name)
        {
            this.Authorize();
            // The cast requires the session to be an IUnitOfWork; any other IDataSession throws
            // InvalidCastException.
            return ((ITagRepository)this.Repository).GetTagByName((IUnitOfWork)ds, name);
        }
    }
}
