/*
 * Two checks on a custom list value. Each casts the object, queries a service created from
 * e.CompanyFile, and on failure sets e.Result.Code and returns false. One confirms that the
 * value's parent list exists, and the other rejects a value whose text repeats another value in
 * the same list.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities;

using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CustomListValueValidation
    {
        public static bool ValidationCustomListIDExists(object businessObject, BusinessRuleArgs e)
        {
            bool toReturn = true;
            ICustomListValue customListValue = (ICustomListValue)businessObject;

            var customListService = e.CompanyFile.Application.CreateService<ISAPICustomListService>(e.CompanyFile);
            // Looks up the parent list by the value's CustomListId; a null result means no list
            // with that Id was found, and the rule fails.
            var customList = customListService.GetItemById(customListValue.CustomListId);
            //to see whether the custom list of the value exists
            if (customList == null)
            {
                e.Result.Code = ValidationCodes.CustomListValueInCustomList;
                return false;
            }
            return toReturn;
        }

        public static bool DuplicateCustomListValuesTest(object businessObject, BusinessRuleArgs e)
        {
            ICustomListValue customListValue = (ICustomListValue)businessObject;
            // A null Value passes without any service lookup, so any number of null values can sit
            // in one list.
            if (customListValue.Value == null)
                return true;

            ISAPICustomListValueService customListValueService = e.CompanyFile.Application.CreateService<ISAPICustomListValueService>(e.CompanyFile);

            // Only values of the same list are compared, and the match is case-sensitive and skips
            // the value's own Id. So re-saving "Red" passes and "Red" beside "red" passes, but a
            // second "Red" with a different Id fails.
            var values = customListValueService.GetValuesByList(customListValue.CustomListId);

            // Retrieve a count of other list values with the same value.
            int count = values.Where(x => x.Id != customListValue.Id
                                        && string.Compare(x.Value, customListValue.Value, false) == 0)
                .Count();

            // The number of results should never be greater than zero.
            if (count > 0)
            {
                e.Result.Code = ValidationCodes.CustomListValueExists;
                return false;
            }

            return true;
        }
    }
}
