using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity of the company file; its chargeable flag and unit are kept as read, to see what a save changes.
    /// </summary>
    public class Activity : EntityBase, ISAPIActivity, IOriginalValueTracking
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Chargeable { get; set; }

        public ActivityUnit ActivityUnitType { get; set; }

        public string UnitDescription { get; set; }

        public ActivityRateSource ActivityRateType { get; set; }

        public decimal? Rate { get; set; }

        public int? SoldTaxCodeId { get; set; }

        public int? IncomeAccountId { get; set; }

        private TrackingReference<bool> _trackedIsChargeable;
        private TrackingReference<ActivityUnit> _trackedIsHourly;

        /// <summary>The chargeable flag as read (the current one for an activity not read from the store).</summary>
        [NotMapped]
        public TrackingReference<bool> TrackedIsChargeable
        {
            get { return _trackedIsChargeable ?? new TrackingReference<bool>(Chargeable); }
        }

        /// <summary>The unit as read (the current one for an activity not read from the store).</summary>
        [NotMapped]
        public TrackingReference<ActivityUnit> TrackedIsHourly
        {
            get { return _trackedIsHourly ?? new TrackingReference<ActivityUnit>(ActivityUnitType); }
        }

        public void AcceptOriginalValues()
        {
            _trackedIsChargeable = new TrackingReference<bool>(Chargeable);
            _trackedIsHourly = new TrackingReference<ActivityUnit>(ActivityUnitType);
        }

        public ISAPIActivity Clone()
        {
            return CloneAs<ISAPIActivity>();
        }
    }
}
