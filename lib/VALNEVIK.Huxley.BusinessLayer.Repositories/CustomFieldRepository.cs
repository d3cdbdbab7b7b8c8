/*
 * Finds custom field definitions by field type and index, lists them in index order, and builds
 * new unstored ones.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CustomFieldRepository : RepositoryBase<CustomField, ISAPICustomField>, ICustomFieldRepository
    {
        public ICustomField GetCustomFieldByTypeIndex(IDataSession ds, CustomFieldType type, int index)
        {
            // Returns null when no field has both the type and the index.
            return Table(ds).FirstOrDefault(f => f.Type == type && f.Index == index);
        }

        public IEnumerable<ISAPICustomField> GetCustomFieldByType(IDataSession ds, CustomFieldType type)
        {
            // Fields of one type in index order, returned as a query without a ToList call, unlike
            // GetAllCustomFields.
            return Table(ds).Where(f => f.Type == type).OrderBy(f => f.Index);
        }

        public IEnumerable<ICustomField> GetAllCustomFields(IDataSession ds)
        {
            // Sorts by type, then by index within each type, and copies the result into a list at
            // once.
            return Table(ds).OrderBy(f => f.Type).ThenBy(f => f.Index).ToList();
        }

        public ICustomField GetNewItem(CustomFieldType type, int index)
        {
            // Only type and index are set, and nothing here adds the field to a table.
            return new CustomField { Type = type, Index = index };
        }
    }
}
