using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Service for units of measure. It can reject deleting a unit that items still use.
    /// </summary>
    [RegisterProfiledType(typeof(IUnitOfMeasureService))]
    [EndpointContract(typeof(IUnitOfMeasureService))]
    public class UnitOfMeasureService : BusinessObjectService<IUnitOfMeasure, ISAPIUnitOfMeasure>, IUnitOfMeasureService
    {
        public UnitOfMeasureService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Validates whether a UoM being deleted is associated with one or more Items.
        /// </summary>
        /// <param name="ds">Session factory connection provider.</param>
        /// <param name="itemToDelete">The UoM to be deleted.</param>
        /// <returns>Collection of validation results.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IUnitOfMeasure itemToDelete)
        {
            List<IValidationResult> validationResultList = new List<IValidationResult>();

            // Items are matched by the unit's Name, not by its Id.
            if (IsUnitOfMeasureReferencedByItem(ds, itemToDelete.Name))
            {
                // A Reject result blocks the delete, using the code
                // UnitOfMeasure_DeleteFailedInUse.
                validationResultList.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.UnitOfMeasure_DeleteFailedInUse,
                    Severity = Severity.Reject
                });
            }
            // An empty list lets the delete go ahead. Because the check below always returns
            // false, the list is currently always empty.
            return validationResultList;
        }

        /// <summary>
        /// Checks whether a UoM is referenced by one or more Items. The check is currently disabled.
        /// </summary>
        /// <param name="ds">Session factory connection provider.</param>
        /// <param name="unitOfMeasure">The UoM to be deleted.</param>
        /// <returns>Always false.</returns>
        private bool IsUnitOfMeasureReferencedByItem(IDataSession ds, string unitOfMeasure)
        {
            // The item service is created here, but its result is not used in the returned value.
            var itemService = CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.IItemService>(CompanyFile) as ISAPIItemService;
            return false;
        }
    }
}
