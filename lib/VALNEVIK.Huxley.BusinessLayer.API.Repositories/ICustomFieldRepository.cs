/*
 * Declares the repository of custom fields, each named by a CustomFieldType and an index within
 * that type, read by type and index, by type, or all together.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICustomFieldRepository : IRepository<ISAPICustomField>
    {
        ICustomField GetCustomFieldByTypeIndex(IDataSession ds, CustomFieldType type, int index);

        IEnumerable<ISAPICustomField> GetCustomFieldByType(IDataSession ds, CustomFieldType type);

        IEnumerable<ICustomField> GetAllCustomFields(IDataSession ds);

        /// <summary>
        /// The same type-and-index pair also seeds a new field.
        /// </summary>
        ICustomField GetNewItem(CustomFieldType type, int index);

    }
}
