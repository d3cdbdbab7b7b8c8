/*
 * Holds a month and year for one account id and category id pair; Clone returns the result of
 * CloneAs typed as ISAPICategoryCache.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CategoryCache : EntityBase, ISAPICategoryCache
    {
        public int Month { get; set; }

        public int Year { get; set; }

        public int AccountId { get; set; }

        public int CategoryId { get; set; }

        public ISAPICategoryCache Clone()
        {
            return CloneAs<ISAPICategoryCache>();
        }
    }
}
