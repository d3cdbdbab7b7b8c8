/*
 * Checks that an auto-build line's component inventoried item ID resolves to an item in the
 * repository, and sets a validation code when it does not.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemAutoBuildLineValidation
    {
        public static bool ValidateComponentIdExists(object businessObject, BusinessRuleArgs args)
        {
            bool valid = true;
            var itemAutoBuildLine = (IItemAutoBuildLine) businessObject;

            var sapiCompanyFile = args.CompanyFile as ISAPICompanyFile;

            // A null lookup result means no item has this inventoried ID, so the rule fails. The
            // company file is cast with as, so a company file that is not ISAPICompanyFile gives a
            // null reference here.
            if (((IItemRepository)sapiCompanyFile.RepositoryFactory.GetRepository<ISAPIItem>()).GetItemByInventoriedId((IUnitOfWork) args.DataSession, itemAutoBuildLine.ComponentInventoriedItemId) == null)
            {
                args.Result.Code = ValidationCodes.ComponentInventoriedItemIdNotValid;
                valid = false;
            }

            return valid;
        }
    }
}
