/*
 * Serves price levels: fetching one by index, creating a new level for an index, and refusing to
 * delete system levels through delete validation.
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

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IPriceLevelService), ProductCode.All, ComplianceRegion.All)]
	[EndpointContract(typeof(IIntPriceLevelService))]
    public class PriceLevelService : BusinessObjectService<IPriceLevel, ISAPIPriceLevel>, ISAPIPriceLevelService
    {
        public PriceLevelService(ICompanyFile cf)
            : base(cf)
        { }

        public IPriceLevel GetPriceLevelByIndex(int index)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
              Authorize();
              // Authorize has already run above, so this call repeats the check; the unit of work
              // goes straight to the repository.
              return ((IPriceLevelRepository) this.Repository).GetPriceLevelByIndex(ds, index);
            }
        }

        public IPriceLevel GetNewPriceLevel(int levelIndex)
        {
            Authorize();
            // The int index is narrowed to short. In the default unchecked context, out-of-range
            // values wrap, for example 32768 becomes -32768.
            return ((IPriceLevelRepository)this.Repository).GetNewItem((short)levelIndex);
        }
        
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IPriceLevel itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();

            // A system level gets an error result, and any other level returns an empty list so
            // the deletion may proceed.
            if (itemToDelete.IsSystem)
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.CannotDeleteSystemPriceListLevel });
            }

            return results;
        }

    }
}
