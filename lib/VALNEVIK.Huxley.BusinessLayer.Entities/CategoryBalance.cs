/*
 * Pairs an account id with a category id; Clone returns the result of CloneAs typed as
 * ISAPICategoryBalance.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CategoryBalance : EntityBase, ISAPICategoryBalance
    {
        public int AccountId { get; set; }

        public int CategoryId { get; set; }

        public ISAPICategoryBalance Clone()
        {
            return CloneAs<ISAPICategoryBalance>();
        }
    }
}
