/*
 * Holds a payment method's description and type, with snapshots of both taken by
 * AcceptOriginalValues, and a copy made by CloneAs.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PaymentMethod : EntityBase, ISAPIPaymentMethod, IOriginalValueTracking
    {
        public string Description { get; set; }

        public PaymentType Type { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TrackingReference<string> TrackedDescription { get; private set; }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TrackingReference<PaymentType> TrackedType { get; private set; }

        /// <summary>
        /// Replaces both snapshots with the current values; until it is first called, the tracked
        /// properties hold their defaults.
        /// </summary>
        public void AcceptOriginalValues()
        {
            TrackedDescription = new TrackingReference<string>(Description);
            TrackedType = new TrackingReference<PaymentType>(Type);
        }

        public ISAPIPaymentMethod Clone()
        {
            return CloneAs<ISAPIPaymentMethod>();
        }
    }
}
