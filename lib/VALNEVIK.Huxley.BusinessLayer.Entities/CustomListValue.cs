/*
 * Holds one value string together with the id of its custom list; Clone returns the result of
 * CloneAs typed as ISAPICustomListValue.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CustomListValue : EntityBase, ISAPICustomListValue
    {
        public int CustomListId { get; set; }

        public string Value { get; set; }

        public ISAPICustomListValue Clone()
        {
            return CloneAs<ISAPICustomListValue>();
        }
    }
}
