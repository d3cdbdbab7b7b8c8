/*
 * Holds a referral source's description. TrackedDescription is a snapshot of it that stays null
 * until AcceptOriginalValues is called and is replaced by each later call.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ReferralSource : EntityBase, ISAPIReferralSource, IOriginalValueTracking
    {
        public string Description { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TrackingReference<string> TrackedDescription { get; private set; }

        public void AcceptOriginalValues()
        {
            TrackedDescription = new TrackingReference<string>(Description);
        }

        public ISAPIReferralSource Clone()
        {
            return CloneAs<ISAPIReferralSource>();
        }
    }
}
