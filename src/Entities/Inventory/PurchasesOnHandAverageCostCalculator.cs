/*
 * Average-cost calculator that looks up each item's average or last known cost through the
 * inventory pool service, using the data session and company file it was built with.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities.Inventory
{
    public class PurchasesOnHandAverageCostCalculator : ISAPIItemAverageCostCalculator
    {
        private readonly ICompanyFile _companyFile;
        private readonly IDataSession _dataSession;
        private ISAPIInventoryPoolService _poolService;

        public PurchasesOnHandAverageCostCalculator(IDataSession ds, ICompanyFile companyFile)
        {
            _companyFile = companyFile;
            _dataSession = ds;
        }

        public decimal GetAverageCost(int itemId)
        {
            return PoolService.GetAverageOrLastKnownCostForItem(_dataSession, itemId);
        }

        /// <summary>
        /// The pool service is created on first use and then reused. The cast throws if the created
        /// service does not implement ISAPIInventoryPoolService.
        /// </summary>
        private ISAPIInventoryPoolService PoolService => _poolService ??=
            (ISAPIInventoryPoolService) _companyFile.Application.CreateService<IInventoryPoolService>(_companyFile);
    }
}
