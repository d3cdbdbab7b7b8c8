/*
 * Stores a category's identifier, name and description; Clone returns the result of CloneAs typed
 * as ISAPICategory.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Category : EntityBase, ISAPICategory
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public ISAPICategory Clone()
        {
            return CloneAs<ISAPICategory>();
        }
    }
}
