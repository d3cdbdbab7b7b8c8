/*
 * Rules for item images. One confirms the image's ItemId names an existing item through the item
 * repository. The other requires image data to be present and caps its binary size, checking for a
 * missing image before it reads the size.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemImageValidation
    {
        public static bool ValidateItemIdExists(object businessObject, BusinessRuleArgs args)
        {
            bool valid = true;
            var itemImage = (IItemImage)businessObject;

            var sapiCompanyFile = args.CompanyFile as ISAPICompanyFile;
            IUnitOfWork uow = (IUnitOfWork)args.DataSession;
            IRepository<ISAPIItem> itemRepository = sapiCompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            // No item for this ItemId fails the rule.
            if (itemRepository.GetItemById(uow, itemImage.ItemId) == null)
            {
                args.Result.Code = ValidationCodes.ItemIdNotValid;
                valid = false;
            }
            return valid;
        }

        public static bool ValidateItemImage(object businessObject, BusinessRuleArgs args)
        {
            bool valid = true;
            var itemImage = (IItemImage)businessObject;

            // The null check comes first, so the cast and the ImageBinary read below run only when
            // an image is present. The cast needs the object to be the concrete ItemImage class,
            // or it throws InvalidCastException.
            if (itemImage.ItemImage == null)
            {
                args.Result.Code = ValidationCodes.ItemImageDoesNotExist;
                valid = false;
            }
            //Verify image size less than 200KB
            else if (((ItemImage)itemImage).ImageBinary.Length > 200000)
            {
                // Only a length above 200000 bytes fails; exactly 200000 passes.
                args.Result.Code = ValidationCodes.InvalidItemImageSize;
                valid = false;
            }
            return valid;
        }
    }
}
