/*
 * Business-rule checks for inventory move events: each takes the object under validation and the
 * rule arguments, sets a validation code in args.Result when the rule fails and returns whether it
 * passed. One rule requires every item's line quantities to net to zero. The other two ask
 * repositories, through the company file and the data session, whether at least one inventoried
 * item and more than one location exist.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class InventoryMoveEventValidation
    {
        public static bool ValidateIsMoveEventBalance(object businessObject, BusinessRuleArgs args)
        {
            IInventoryMoveEvent moveEvent = (IInventoryMoveEvent)businessObject;
            if (moveEvent.Lines.Count > 0)
            {
                // Lines without an ItemId are left out; the rest are grouped per item and their
                // UnitCount values summed. For example, lines for one item of +3 and -3 sum to 0
                // and pass, while +3 and -2 sum to 1 and fail.
                var itemBalances = from line in moveEvent.Lines
                        where line.ItemId != null
                        group line by line.ItemId into g
                        select new { ItemId = g.Key.Value, Count = g.Sum(l => l.UnitCount) };

                foreach (var invItem in itemBalances)
                {
                    if (invItem.Count != 0)
                    {
                        args.Result.Code = ValidationCodes.InventoryMoveEventNotBalance;
                        // Only the first unbalanced item found is reported, and the result points
                        // at that item's first line.
                        args.Result.BusinessObject = moveEvent.Lines.FirstOrDefault(line => line.ItemId == invItem.ItemId);
                        args.Result.PropertyName = args.Rule.PropertyName;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool ValidateInventoriedItemExist(object businessObject, BusinessRuleArgs args)
        {
            IInventoryMoveEventRepository repository = (IInventoryMoveEventRepository)((ISAPICompanyFile)args.CompanyFile).RepositoryFactory.GetRepository<ISAPIInventoryMoveEvent>();
            
            // The repository is queried here and again in the return, so the code is set only when
            // the count is zero or less.
            if (repository.HasInventoriedItem((IUnitOfWork)args.DataSession) <= 0)
            {                
                args.Result.Code = ValidationCodes.NoInventoriedItemsExist;
            }

            return repository.HasInventoriedItem((IUnitOfWork) args.DataSession) > 0;
        }

        public static bool ValidateMultipleLocationsExist(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile sapiCompanyFile = (ISAPICompanyFile)args.CompanyFile;
            IUnitOfWork uow = (IUnitOfWork)args.DataSession;
            IRepository<ISAPILocation> locationRepository = sapiCompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            // Two or more locations pass; zero or one sets the code, and the count is read again
            // for the return value.
            if (locationRepository.ItemCount(uow) <= 1)
            {
                args.Result.Code = ValidationCodes.MoveItemSingleLocationsExist;
            }
            return locationRepository.ItemCount(uow) > 1;
        }
    }
}
