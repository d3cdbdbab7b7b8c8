using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReferralSource : EntityBase, ISAPIReferralSource
    {
        public ISAPIReferralSource Clone()
        {
            return CloneAs<ISAPIReferralSource>();
        }
    }
}
