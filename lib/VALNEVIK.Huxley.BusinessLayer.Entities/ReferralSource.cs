using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReferralSource : EntityBase, ISAPIReferralSource
    {
        public string Description { get; set; }

        public ISAPIReferralSource Clone()
        {
            return CloneAs<ISAPIReferralSource>();
        }
    }
}
