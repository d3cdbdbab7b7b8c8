/*
 * Validates the location on a line of an inventory-based event. Lines with no item, or whose item
 * is not inventoried, pass. For an inventoried item, a location that is set must exist, or the
 * rule fails with ErrorLocationDoesNotExist. A missing location fails with a warning code only
 * when the company file's product code is CompleteOnline, and passes otherwise.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Business;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Collections;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Events;
using VALNEVIK.Huxley.BusinessLayer.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Messages;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Extensions;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class InventoryBasedEventLineValidation
    {
        public static bool ValidateLocationId(object businessObject, BusinessRuleArgs args)
        {
            var inventoryBasedEventLine = (IInventoryBasedEventLine)businessObject;

            if (inventoryBasedEventLine.ItemId.HasValue)
            {
                var companyFile = args.CompanyFile as ISAPICompanyFile;
                var session = (IUnitOfWork)args.DataSession;

                if (((IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>()).IsItemExistIsInventoriedItem(session, inventoryBasedEventLine.ItemId.Value))
                {
                    if (inventoryBasedEventLine.LocationId.HasValue)
                    {
                        // The location is looked up through the location service within the
                        // current session.
                        if (!args.Context.ItemExists<ISAPILocationService, ILocation>(session, inventoryBasedEventLine.LocationId.Value))
                        {
                            args.Result.Code = ValidationCodes.ErrorLocationDoesNotExist;
                            return false;
                        }
                    }
                    //Set an attention message if the location is not set
                    else if (companyFile.ProductProfile.ProductCode == ProductCode.CompleteOnline)
                    {
                        // Returns false even though the code is a warning; this method sets no
                        // Severity on the result.
                        args.Result.Code = ValidationCodes.WarningLocationIsNotAssignedToInventoriedItem;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
