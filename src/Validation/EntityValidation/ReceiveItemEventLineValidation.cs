/*
 * Checks that a receive-item line's item id, when set, names an item that the item repository
 * reports as existing and inventoried. Lines with no item id pass, and a failed check sets
 * StockItemIdNotExist.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.StockItemEvents;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceiveItemEventLineValidation
    {        
        public static bool ValidateLineItemIdExist(object businessObject, BusinessRuleArgs args)
        {
            IReceiveItemEventLine receiveStockItemLine = (IReceiveItemEventLine)businessObject;

            if (receiveStockItemLine.ItemId.HasValue)
            {
                // The as-cast gives null for a company file that is not an ISAPICompanyFile, and
                // the repository lookup below would then throw NullReferenceException.
                ISAPICompanyFile companyFile = args.CompanyFile as ISAPICompanyFile;
                IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;
                IItemRepository repository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

                // The (int) cast unwraps the nullable id, which HasValue has just confirmed, and
                // one repository call answers both whether the item exists and whether it is
                // inventoried.
                if (!repository.IsItemExistIsInventoriedItem(dataSession, (int)receiveStockItemLine.ItemId))
                {
                    args.Result.Code = ValidationCodes.ReceiveStockItemLine_StockItemIdNotExist;
                    return false;
                }
            }

            return true;
        }        
    }
}
