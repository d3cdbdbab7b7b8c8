/*
 * Service contract for custom fields, where a field is addressed by a CustomFieldType together
 * with an int index, both for lookup and for creating a new field.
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
    public interface ICustomFieldService : IBusinessObjectService<ICustomField>
    {
        ICustomField GetCustomFieldByTypeIndex(CustomFieldType type, int index);

        IEnumerable<ICustomField> GetAllCustomFields();

        IEnumerable<ICustomField> GetCustomFieldByType(CustomFieldType type);

        ICustomField GetNewCustomField(CustomFieldType type, int index);
    }
}
