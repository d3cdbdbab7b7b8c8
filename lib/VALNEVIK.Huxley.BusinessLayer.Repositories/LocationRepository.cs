/*
 * Answers location questions through the unit of work cast to the data context: finding a location
 * by identifier, picking the default one, and checking whether records still refer to a location.
 * Most of the reference checks go through HasRowsAtLocation. It walks the model's entity types,
 * keeps those whose class the filter accepts and that have a LocationId property, and asks each
 * one's set for a row at the location. The inventoried-item check reads two named columns instead.
 */
using System;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class LocationRepository : RepositoryBase<Location, ISAPILocation>, ILocationRepository
    {
        /// <summary>
        /// The company's first location, which is the default one.
        /// </summary>
        public bool HasBuildItemEventLineByLocation(IUnitOfWork uow, int locationId)
        {
            // Matches one entity class by its exact name. If the model has no such type with a
            // LocationId, the answer is false.
            return HasRowsAtLocation(uow, t => t.Name == "BuildItemEventLine", locationId);
        }

        public bool HasBuildItemEventLineTemplateByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "BuildItemEventLineTemplate", locationId);
        }

        public bool HasInventoryAdjustmentEventLineByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "InventoryAdjustmentEventLine", locationId);
        }

        public bool HasInventoryAdjustmentEventLineTemplateByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "InventoryAdjustmentEventLineTemplate", locationId);
        }

        public bool HasReceiveItemEventLineByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "ReceiveItemEventLine", locationId);
        }

        public bool HasReceiveItemEventLineTemplateByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "ReceiveItemEventLineTemplate", locationId);
        }

        public bool HasNonFinancialInventoryEventLineByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "NonFinancialInventoryEventLine", locationId);
        }

        public bool HasInventoryPoolByLocation(IUnitOfWork uow, int locationId)
        {
            return HasRowsAtLocation(uow, t => t.Name == "InventoryPool", locationId);
        }

        public bool HasPurchaseTransactionsByLocation(IUnitOfWork uow, int locationId)
        {
            // Takes every entity class whose name starts with Purchase and ends with Line,
            // compared ordinally so case matters. A row at the location in any of them gives true.
            return HasRowsAtLocation(uow, t => t.Name.StartsWith("Purchase", StringComparison.Ordinal) && t.Name.EndsWith("Line", StringComparison.Ordinal), locationId);
        }

        public bool HasSaleTransactionsByLocation(IUnitOfWork uow, int locationId)
        {
            // Same pattern with the Sale prefix.
            return HasRowsAtLocation(uow, t => t.Name.StartsWith("Sale", StringComparison.Ordinal) && t.Name.EndsWith("Line", StringComparison.Ordinal), locationId);
        }

        public bool HasInventoriedItemByLocation(IUnitOfWork uow, int locationId)
        {
            // A location counts as used when it is an item's default sell location or its default
            // receive location.
            return ((HuxleyDataContext)uow).GetTable<InventoriedItem>()
                .Any(i => i.DefaultSellLocationId == locationId || i.DefaultReceiveLocationId == locationId);
        }

        public ISAPILocation GetLocationByIdentifier(IUnitOfWork uow, string identifier)
        {
            // Returns the first match, or null when no location has the identifier.
            return Table(uow).FirstOrDefault(l => l.Identifier == identifier);
        }

        /// <summary>
        /// The primary location, else the first (0 when the file has none).
        /// </summary>
        public int GetDefaultLocationId(IUnitOfWork uow)
        {
            // Descending order on IsPrimary puts true first, and among equals the lowest RecordID
            // wins. Records 3 (not primary) and 5 (primary) give 5, and with neither primary they
            // give 3.
            return Table(uow).OrderByDescending(l => l.IsPrimary).ThenBy(l => l.RecordID).Select(l => l.RecordID).FirstOrDefault();
        }

        public bool? IsSellLocation(IUnitOfWork uow, int locationId)
        {
            // The cast to bool? makes an unknown id give null rather than false, so a missing
            // location can be told apart from one that cannot sell.
            return Table(uow).Where(l => l.RecordID == locationId).Select(l => (bool?)l.CanSell).FirstOrDefault();
        }

        /// <summary>
        /// Whether a record of an entity the filter picks, and that has a LocationId, is at the location.
        /// </summary>
        private static bool HasRowsAtLocation(IUnitOfWork uow, Func<Type, bool> entityFilter, int locationId)
        {
            // The entity types are only known at run time, so each type's Set<T>() is found by
            // reflection on the parameterless DbContext.Set and made generic for that type.
            var context = (HuxleyDataContext)uow;
            // Each set is treated as IQueryable<object> so the same LocationId test can be applied
            // to it. EF.Property reads the column by name, and Any stops at the first type with a
            // hit.
            return context.Model.GetEntityTypes()
                .Where(e => entityFilter(e.ClrType) && e.FindProperty("LocationId") != null)
                .Any(e => ((IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes)
                        .MakeGenericMethod(e.ClrType).Invoke(context, null))
                    .Any(r => EF.Property<int?>(r, "LocationId") == locationId));
        }

        public ISAPILocation GetDefaultLocation(IUnitOfWork uow)
        {
            // Same ordering as GetDefaultLocationId but returns the entity itself, or null when
            // there is no location.
            return Table(uow).OrderByDescending(l => l.IsPrimary).ThenBy(l => l.RecordID).FirstOrDefault();
        }
    }
}
