/*
 * Maps an activity slip: who provided which activity on what date, for which customer and job,
 * with units, rate, adjustments, and billed and paid amounts. The hourly wages category is
 * tracked: AcceptOriginalValues stores its current id, and TrackHourlySalaryPayrollCategoryId
 * pairs that stored id with the live property.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity slip of the company file; its hourly wages category is kept as read.
    /// </summary>
    public class ActivitySlip : EntityBase, ISAPIActivitySlip, IOriginalValueTracking
    {
        /// <summary>
        /// Null until AcceptOriginalValues runs; no constructor calls it, so a slip that was never
        /// accepted reports null as its original.
        /// </summary>
        private int? _originalHourlySalaryPayrollCategoryId;

        public ISAPIActivitySlip Clone()
        {
            return CloneAs<ISAPIActivitySlip>();
        }

        public string Identifier { get; set; }

        public string EventId { get; set; }

        public DateTime Date { get; set; }

        public int ProviderCardId { get; set; }

        public int ActivityId { get; set; }

        public int? CustomerId { get; set; }

        public int? JobId { get; set; }

        public int? HourlySalaryPayrollCategoryId { get; set; }

        public decimal UnitCount { get; set; }

        public decimal Rate { get; set; }

        public string Notes { get; set; }

        public decimal AdjustmentCount { get; set; }

        public decimal AdjustmentAmount { get; set; }

        public decimal AlreadyBilledAmount { get; set; }

        public decimal AlreadyBilledCount { get; set; }

        public decimal PaidToEmployeeAmount { get; set; }

        /// <summary>
        /// A new TrackedValue is built on each read. Its original is the field's value at that
        /// moment, and its setter lambda writes HourlySalaryPayrollCategoryId.
        /// </summary>
        [NotMapped]
        public TrackedValue<int?> TrackHourlySalaryPayrollCategoryId
        {
            get
            {
                return new TrackedValue<int?>(_originalHourlySalaryPayrollCategoryId, () => HourlySalaryPayrollCategoryId,
                    v => HourlySalaryPayrollCategoryId = v);
            }
        }

        public void AcceptOriginalValues()
        {
            _originalHourlySalaryPayrollCategoryId = HourlySalaryPayrollCategoryId;
        }
    }
}
