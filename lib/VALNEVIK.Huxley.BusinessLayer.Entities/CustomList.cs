/*
 * Describes a custom list by name, CustomListType, position and system flag; Clone returns the
 * result of CloneAs typed as ISAPICustomList.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CustomList : EntityBase, ISAPICustomList
    {
        public string Name { get; set; }

        public CustomListType Type { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// A read-only alias of Index that is not stored, so it always equals Index.
        /// </summary>
        [NotMapped]
        public int ListIndex => Index;

        public bool IsSystem { get; set; }

        public ISAPICustomList Clone()
        {
            return CloneAs<ISAPICustomList>();
        }
    }
}
