/*
 * Checks single inventory move lines. ValidateItemID requires an item id that resolves to an
 * existing inventoried item. ValidateUnitCount, only when negative inventory is not allowed, adds
 * the line's unit count to the quantity on hand at the line's location and fails if the result is
 * below zero, passing the item number and the location identifier for the message.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using System;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    #region InventoryMoveEventLineValidation
    public static class InventoryMoveEventLineValidation
    {
        #region LineValidation

        /// <summary>
        /// Condition to validate ItemID Mandatory & Inventoried Item
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateItemID(object businessObject, BusinessRuleArgs args)
        {
            var line = (IInventoryMoveEventLine)businessObject;
            // A missing id, an unknown item and a non-inventoried item each get their own code,
            // checked in that order.
            if (line.ItemId.HasValue)
            {
                var companyFile = args.CompanyFile as ISAPICompanyFile;
                var repositoryItem = companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                var uow = (IUnitOfWork)args.DataSession;
                var item = repositoryItem.GetItemById(uow, line.ItemId.Value);

                if (item == null)
                {
                    args.Result.Code = ValidationCodes.CannotFindItem;
                    return false;
                }

                if (!item.IsInventoried)
                {
                    args.Result.Code = ValidationCodes.CannotStoreInventoryOnAnExpenseItem;
                    return false;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.ItemNumberRequired;
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Condition to validate Unit Count
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateUnitCount(object businessObject, BusinessRuleArgs args)
        {
            var line = (IInventoryMoveEventLine)businessObject;
            var companyFile = args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            bool isNegativeInventory = args.Context.Preferences.AllowNegativeInventory;
            // ItemId and, further on, LocationId are read with .Value, so both must be set when
            // this rule runs.
            var item = companyFile.RepositoryFactory.GetRepository<ISAPIItem>().GetItemById(uow, line.ItemId.Value);

            //if negative inventory is allowed, ignore it.
            if (!isNegativeInventory)
            {

                if (item != null)
                {
                    var repInventoryPool = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                    var repositoryLocation = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
                    // Stock is measured from purchases and adjustments at this location only.
                    var countOnHand = repInventoryPool.GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(uow, line.ItemId.Value, line.LocationId.Value);
                    var locationItem = repositoryLocation.GetItemById(uow, line.LocationId.Value);

                    // An unknown location still yields a message, with an empty identifier in it.
                    var locationIdentifier = "";
                    if (locationItem != null)
                    {
                        locationIdentifier = locationItem.Identifier;
                    }
                    // A move line carries a signed count, so taking 5 from 3 on hand gives -2 and
                    // fails, while adding stock never fails.
                    if ((countOnHand + Convert.ToDouble(line.UnitCount)) < 0)
                    {
                        args.Result.Code = ValidationCodes.UnitCountForMoveMustNotDropBelowZero;
                        args.Result.Parameters = new object[] { item.ItemNumber, locationIdentifier };
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion
    }
    #endregion
}
