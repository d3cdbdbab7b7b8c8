using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities;

using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Mirrors CustomFieldValidation for lists: one list per type and index, and names unique per
    /// type regardless of case.
    /// </summary>
    public static class CustomListValidation
    {
        #region Validation Methods

        /// <summary>
        /// This method ensures that a custom list is unique when created. Duplicate lists are
        /// sharing the same list index of the same custom list type.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool DuplicateCustomListTest(object businessObject, BusinessRuleArgs e)
        {
            // You know you are passed a Custom List
            ICustomList customList = (ICustomList)businessObject;

            // Try and find the existing list
            ICustomList existingList = e
                .CompanyFile
                .Application
                .CreateService<IIntCustomListService>(e.CompanyFile)
                .GetCustomListByTypeIndex(customList.Type, customList.ListIndex);

            // If we found that we found a duplicate error
            if (existingList != null && customList.Id != existingList.Id)
            {
                // Only a list with a different Id at the same type and index is a duplicate, so
                // re-saving a list passes.
                e.Result.Code = ValidationCodes.CustomListDuplicated;
                return false;
            }

            // Otherwise return true
            return true;
        }

        /// <summary>
        /// This method ensures that a custom list names are unique per record type.
        /// Duplicate list names are case insensitive.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns>true if validated.</returns>
        public static bool NameInUseCustomListTest(object businessObject, BusinessRuleArgs e)
        {
            ICustomList customList = (ICustomList)businessObject;

            // Retrieve a count of list names with the same name.
            int count = e
                .CompanyFile
                .Application
                .CreateService<IIntCustomListService>(e.CompanyFile)
                .GetCustomListByType(customList.Type)
                .Where(x => string.Compare(x.Name, customList.Name, true) == 0 && x.Id != customList.Id)
                .Count();

            // The number of results should never be greater than zero.
            if (count > 0)
            {
                // "Colour" and "COLOUR" on the same list type would fail here.
                e.Result.Code = ValidationCodes.CustomListNameInUse;
                return false;
            }

            return true;
        }
        #endregion
    }
}
