/*
 * Declares the location store: yes-or-no checks on whether build, adjustment, receive,
 * non-financial, inventory pool, purchase, sale or inventoried-item records refer to a location
 * id, plus lookups by identifier and of the default location. Each takes the caller's unit of
 * work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ILocationRepository : IRepository<ISAPILocation>
    {
        bool HasBuildItemEventLineByLocation(IUnitOfWork uow, int locationId);

        bool HasBuildItemEventLineTemplateByLocation(IUnitOfWork uow, int locationId);

        bool HasInventoryAdjustmentEventLineByLocation(IUnitOfWork uow, int locationId);

        bool HasInventoryAdjustmentEventLineTemplateByLocation(IUnitOfWork uow, int locationId);

        bool HasReceiveItemEventLineByLocation(IUnitOfWork uow, int locationId);

        bool HasReceiveItemEventLineTemplateByLocation(IUnitOfWork uow, int locationId);

        bool HasNonFinancialInventoryEventLineByLocation(IUnitOfWork uow, int locationId);

        bool HasInventoryPoolByLocation(IUnitOfWork uow, int locationId);

        bool HasPurchaseTransactionsByLocation(IUnitOfWork uow, int locationId);

        bool HasSaleTransactionsByLocation(IUnitOfWork uow, int locationId);

        bool HasInventoriedItemByLocation(IUnitOfWork uow, int locationId);

        ISAPILocation GetLocationByIdentifier(IUnitOfWork uow, string identifier);

        /// <summary>
        /// Returns only the id as an int, whereas GetDefaultLocation returns the whole record.
        /// </summary>
        int GetDefaultLocationId(IUnitOfWork uow);

        /// <summary>
        /// Returns bool?, so callers must handle null as well as true and false.
        /// </summary>
        bool? IsSellLocation(IUnitOfWork uow, int locationId);

        ISAPILocation GetDefaultLocation(IUnitOfWork uow);
    }
}
