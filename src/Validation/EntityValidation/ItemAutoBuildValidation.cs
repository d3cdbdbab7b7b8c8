/*
 * Rules for auto-build definitions that look up the built inventoried item ID through the item
 * repository. Both rules pass objects marked new without any lookup and check only saved ones. One
 * fails when another saved auto-build already uses the same built item. The other fails when the
 * built item ID does not resolve to an item.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemAutoBuildValidation
    {
        public static bool DuplicateBuiltItemID(object businessObject, BusinessRuleArgs args)
        {
            bool valid = true;
            IItemAutoBuild savedItemAutoBuild = null;
            var itemAutobuild = (IItemAutoBuild) businessObject;

            // A new object skips the lookup and passes.
            if (!itemAutobuild.IsNew)
            {
                var sapiCompanyFile = args.CompanyFile as ISAPICompanyFile;

                savedItemAutoBuild = ((IItemRepository)sapiCompanyFile.RepositoryFactory.GetRepository<ISAPIItem>()).GetItemAutoBuild((IUnitOfWork) args.DataSession, itemAutobuild.BuiltInventoriedItemId);

                // A match with the same Id is the object's own saved record and passes; for
                // example, saved Id 7 against current Id 7 passes, but 7 against 9 fails.
                if (savedItemAutoBuild != null && savedItemAutoBuild.Id != itemAutobuild.Id)
                {
                    args.Result.Code = ValidationCodes.ItemAutoBuildBuiltInventoriedItemIdExist;
                    valid = false;
                }
            }
            return valid;
        }

        public static bool ValidateBuiltItemIdExists(object businessObject, BusinessRuleArgs args)
        {
            bool valid = true;
            var itemAutoBuild = (IItemAutoBuild) businessObject;

            // As in the duplicate check, new objects pass unchecked.
            if (!itemAutoBuild.IsNew)
            {
                var sapiCompanyFile = args.CompanyFile as ISAPICompanyFile;
                if (((IItemRepository)sapiCompanyFile.RepositoryFactory.GetRepository<ISAPIItem>()).GetItemByInventoriedId((IUnitOfWork) args.DataSession, itemAutoBuild.BuiltInventoriedItemId) == null)
                {
                    args.Result.Code = ValidationCodes.BuiltInventoriedItemIdNotValid;
                    valid = false;
                }
            }

            return valid;
        }
    }
}
