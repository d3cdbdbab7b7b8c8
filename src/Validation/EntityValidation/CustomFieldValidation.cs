using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class contains custom field validation methods.
    /// </summary>
    public static class CustomFieldValidation
    {
        #region Validation Methods

        /// <summary>
        /// This method ensures that a custom field is unique when created. Duplicate fields are
        /// sharing the same field index of the same custom field type.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool DuplicateCustomFieldTest(object businessObject, BusinessRuleArgs e)
        {
            // You know you are passed a Custom Field
            ICustomField customField = (ICustomField)businessObject;

            // Try and find the existing field
            ICustomField existingField = e
                .CompanyFile
                .Application
                .CreateService<IIntCustomFieldService>(e.CompanyFile)
                .GetCustomFieldByTypeIndex(customField.Type, customField.FieldIndex);


            // If we found that we found a duplicate error
            if (existingField != null && customField.Id != existingField.Id)
            {
                // The same Id means the record found is the one being saved, so editing a field
                // without moving its index is allowed.
                e.Result.Code = ValidationCodes.CustomFieldDuplicated;
                return false;
            }

            // Otherwise return true
            return true;
        }

        /// <summary>
        /// This method ensures that a custom field names are unique per record type.
        /// Duplicate field names are case insensitive.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns>true if validated.</returns>
        public static bool NameInUseCustomFieldTest(object businessObject, BusinessRuleArgs e)
        {
            // Unlike the duplicate-index test, names only clash within the same custom field type,
            // and the comparison ignores case.
            ICustomField customField = (ICustomField)businessObject;

            // Retrieve a count of field names with the same name.
            int count = e
                .CompanyFile
                .Application
                .CreateService<IIntCustomFieldService>(e.CompanyFile)
                .GetCustomFieldByType(customField.Type)
                .Where(x => string.Compare(x.Name, customField.Name, true) == 0 && x.Id != customField.Id)
                .Count();

            // The number of results should never be greater than zero.
            if (count > 0)
            {
                // Two fields of one type named "Region" and "region" count as a clash.
                e.Result.Code = ValidationCodes.CustomFieldNameInUse;
                return false;
            }

            return true;
        }
        #endregion
    }
}
