/*
 * Service contract for custom forms that adds lookups by name, by form type and by form category.
 * Type and category are nullable ints, and the category lookup accepts one value or a sequence.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface ICustomFormService : IBusinessObjectService<ICustomForm>
    {
        /// <summary>
        /// Returns a single form, while the name-and-category query returns a sequence.
        /// </summary>
        ICustomForm GetCustomFormByNameAndType(string formName, int? formType);

        IEnumerable<ICustomForm> GetCustomFormsByType(int? formType);

        IEnumerable<ICustomForm> GetCustomFormsByCategory(int? formCategory);

        IEnumerable<ICustomForm> GetCustomFormsByCategory(IEnumerable<int?> formCategories);

        IEnumerable<ICustomForm> GetAllCustomForms();

        IEnumerable<ICustomForm> GetCustomFormsByNameAndCategory(string formName, int? formCategory);
    }
}
