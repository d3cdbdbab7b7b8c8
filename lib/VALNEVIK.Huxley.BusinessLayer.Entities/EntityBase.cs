using VALNEVIK.Huxley.API.Entities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Base of the entity classes that the data context maps: the record id is the key of each table, and the
    /// API's Id is the same value.
    /// </summary>
    public abstract class EntityBase : VALNEVIK.Huxley.API.Core.IEntity
    {
        [Key]
        public int RecordID { get; set; }

        [NotMapped]
        public int Id
        {
            get { return RecordID; }
            set { RecordID = value; }
        }

        /// <summary>
        /// Not yet stored: no record id given by the database.
        /// </summary>
        [NotMapped]
        public bool IsNew => RecordID == 0;

        /// <summary>A copy of this entity that is not yet stored (no key); see RepositoryBase.GetDuplicateItem.</summary>
        public virtual EntityBase Duplicate()
        {
            var copy = (EntityBase)MemberwiseClone();
            copy.RecordID = 0;
            return copy;
        }

        /// <summary>
        /// A shallow copy, which the services save in place of the caller's instance.
        /// </summary>
        protected T CloneAs<T>()
        {
            return (T)MemberwiseClone();
        }
    }
}
