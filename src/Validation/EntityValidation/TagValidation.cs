/*
 * Rejects a tag whose name is already taken by another tag: a tag service created from the company
 * file looks up a tag by the same name.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class TagValidation
    {
        public static bool DuplicateTagTest(object businessObject, BusinessRuleArgs e)
        {
            var tag = ((ITag) businessObject);

            var sameNameTag = e.CompanyFile.Application.CreateService<IIntTagService>(e.CompanyFile)
                .GetTagByName(tag.Name);
            
            // A match with the same Id is the tag being re-saved, so it passes.
            if (null != sameNameTag)
            {
                //check whether the duplicate tag is the same tag we are saving
                if (tag.Id != sameNameTag.Id)
                {
                    e.Result.Code = ValidationCodes.TagAlreadyExists;
                    return false;
                }
            }
            return true;

          }
    }
}
