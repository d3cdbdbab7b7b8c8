/*
 * Describes a custom field by name, CustomFieldType, position and system flag; Clone returns the
 * result of CloneAs typed as ISAPICustomField.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CustomField : EntityBase, ISAPICustomField
    {
        public string Name { get; set; }

        public CustomFieldType Type { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// A read-only alias of Index that is not stored, so it always equals Index.
        /// </summary>
        [NotMapped]
        public int FieldIndex => Index;

        public bool IsSystem { get; set; }

        public ISAPICustomField Clone()
        {
            return CloneAs<ISAPICustomField>();
        }
    }
}
