using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ItemActivity : EntityBase, ISAPIItemActivity
    {
        /// <summary>
        /// Read always returns this many values: stored values past the thirteenth are ignored, and
        /// missing ones read as zero.
        /// </summary>
        private const int PeriodCount = 13;

        public int ItemId { get; set; }

        public short YearIndex { get; set; }

        public decimal Balance { get; set; }

        public decimal QtyBalance { get; set; }

        public string PeriodAmounts { get; set; }

        public string PeriodQuantities { get; set; }

        /// <summary>
        /// The activity amount of each period of the year (12 months and the 13th period).
        /// </summary>
        [NotMapped]
        public decimal[] Period
        {
            // Each read parses a new array, so writing into it never changes the entity; use
            // AddToActivityAmount to store a change.
            get { return Read(PeriodAmounts); }
        }

        [NotMapped]
        public decimal[] PeriodQty
        {
            get { return Read(PeriodQuantities); }
        }

        [NotMapped]
        public decimal TotalAmount
        {
            get { return Period.Sum(); }
        }

        [NotMapped]
        public decimal TotalQuantity
        {
            get { return PeriodQty.Sum(); }
        }

        public void AddToActivityAmount(int periodIndex, decimal amount)
        {
            var periods = Period;
            // periodIndex must be 0 to 12; any other index throws IndexOutOfRangeException and
            // nothing is stored.
            periods[periodIndex] += amount;
            PeriodAmounts = Write(periods);
        }

        public void AddToActivityQuantity(int periodIndex, decimal quantity)
        {
            var periods = PeriodQty;
            periods[periodIndex] += quantity;
            PeriodQuantities = Write(periods);
        }

        private static decimal[] Read(string values)
        {
            var periods = new decimal[PeriodCount];
            // A null or empty string reads as thirteen zeros. Empty entries hold no place, so
            // "1;;2" reads as 1 and 2 in the first two periods.
            var parts = (values ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length && i < PeriodCount; i++)
            {
                // Invariant culture, so "12.5" parses the same on any machine; a non-numeric part
                // throws FormatException.
                periods[i] = decimal.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            return periods;
        }

        private static string Write(decimal[] periods)
        {
            // Always writes all thirteen values.
            return string.Join(";", periods.Select(p => p.ToString(CultureInfo.InvariantCulture)));
        }

        public ISAPIItemActivity Clone()
        {
            return CloneAs<ISAPIItemActivity>();
        }
    }
}
