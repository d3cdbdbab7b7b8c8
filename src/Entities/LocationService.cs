/*
 * Serves location lookups: by identifier, the default location and its id, and whether a location
 * is a selling location. Most lookups come as a pair, one overload opening its own session and one
 * using the caller's session. Delete validation blocks primary locations and locations that
 * transactions, event lines, templates or inventory pools refer to, and only warns when
 * inventoried items point at the location. The before-delete hook asks the item service to remove
 * those inventoried-item references to the location.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ILocationService), ProductCode.All, ComplianceRegion.All)]
	[EndpointContract(typeof(IIntLocationService))]
    public class LocationService : BusinessObjectService<ILocation, ISAPILocation>, ISAPILocationService
    {
        public LocationService(ICompanyFile cf)
            : base(cf)
        { }

        private ILocation GetLocationByIdentifier(IDataSession ds, string locationId)
        {
            return ((ILocationRepository)this.Repository).GetLocationByIdentifier((IUnitOfWork)ds, locationId);
        }

        public ILocation GetLocationByIdentifier(string locationId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetLocationByIdentifier(ds, locationId);
            }
        }

        public ILocation GetDefaultLocation()
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetDefaultLocation(ds);
            }
        }

        /// <summary>
        /// Authorizes even when reached through GetDefaultLocation(), so that path checks
        /// authorization twice.
        /// </summary>
        public ILocation GetDefaultLocation(IDataSession ds)
        {
            Authorize();
            return ((ILocationRepository)this.Repository).GetDefaultLocation((IUnitOfWork)ds);
        }

        /// <summary>
        /// Unlike the lookups above, this does not authorize, and it reads through a summary data
        /// session rather than a unit of work.
        /// </summary>
        public int GetDefaultLocationId()
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return GetDefaultLocationId(ds);
            }
        }

        public int GetDefaultLocationId(IDataSession ds)
        {
            return ((ILocationRepository)this.Repository).GetDefaultLocationId((IUnitOfWork)ds);
        }

        /// <summary>
        /// The nullable result is passed through unchanged from the repository, so what null means
        /// is decided there.
        /// </summary>
        public bool? IsSellLocation(IDataSession ds, int locationId)
        {
            return ((ILocationRepository)this.Repository).IsSellLocation((IUnitOfWork)ds, locationId);
        }

        public bool? IsSellLocation(int locationId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return IsSellLocation(ds, locationId);
            }
        }

        protected override void OnBeforeItemDelete(IDataSession ds, ILocation itemToDelete)
        {
            // Because of the as cast, reference clearing is skipped without error if the created
            // service does not implement ISAPIItemService.
            var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile) as ISAPIItemService;
            if (itemService != null)
            {
                itemService.RemoveReferenceToLocationForInventoriedItem(ds, itemToDelete.Id);
            }
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ILocation itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            var location = (Location)itemToDelete;
            var unitOfWork = (IUnitOfWork) ds;
            var repository = (ILocationRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            // A primary location gets an error result, but the checks continue so that every
            // problem is reported in one pass.
            if (location.IsPrimary)
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.CannotDeletePrimaryLocation });
            }

            // Any single usage yields one in-use error. The || chain short-circuits, so the
            // remaining queries are skipped once one matches.
            if (repository.HasBuildItemEventLineByLocation(unitOfWork, location.Id)
                || repository.HasBuildItemEventLineTemplateByLocation(unitOfWork, location.Id)
                || repository.HasInventoryAdjustmentEventLineByLocation(unitOfWork, location.Id)
                || repository.HasInventoryAdjustmentEventLineTemplateByLocation(unitOfWork, location.Id)
                || repository.HasPurchaseTransactionsByLocation(unitOfWork, location.Id)
                || repository.HasReceiveItemEventLineByLocation(unitOfWork, location.Id)
                || repository.HasReceiveItemEventLineTemplateByLocation(unitOfWork, location.Id)
                || repository.HasSaleTransactionsByLocation(unitOfWork, location.Id)
                || repository.HasNonFinancialInventoryEventLineByLocation(unitOfWork, location.Id)
                || repository.HasInventoryPoolByLocation(unitOfWork, location.Id))
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.CannotDeleteLocationInUse });
            }

            if (repository.HasInventoriedItemByLocation(unitOfWork, location.Id))
            {
                // Only a warning, because the before-delete hook clears item references to this
                // location rather than leaving them dangling.
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.WarningLocationInventoriedItemExists, Severity = Severity.Warning });
            }

            // An empty list means nothing blocks the deletion at this level.
            return results;
        }
    }
}
