/*
 * Holds one account's totals for one month of one year: activity and adjustment, a second such
 * pair under the 13Period names, and an optional unit count.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountRegister : EntityBase, ISAPIAccountRegister
    {
        /// <summary>
        /// The store and callers that set the properties themselves use this constructor; the
        /// totals start at zero.
        /// </summary>
        public AccountRegister()
        {
        }

        /// <summary>
        /// A new, empty register of an account for a month.
        /// </summary>
        public AccountRegister(int accountId, int year, int month)
        {
            AccountId = accountId;
            Year = year;
            Month = month;
        }

        public int Month { get; set; }

        public int Year { get; set; }

        public int AccountId { get; set; }

        public decimal Activity { get; set; }

        public decimal Adjustment { get; set; }

        public decimal Activity13Period { get; set; }

        public decimal Adjustment13Period { get; set; }

        public decimal? UnitCount { get; set; }

        /// <summary>
        /// A new DecimalRegister is built on each read, and its lambdas read and write Activity and
        /// Adjustment, so what it sets lands in these fields.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public VALNEVIK.Huxley.API.Entities.IDecimalRegister Register =>
            new DecimalRegister(() => Activity, v => Activity = v, () => Adjustment, v => Adjustment = v);

        /// <summary>
        /// Works the same way for the 13Period pair.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public VALNEVIK.Huxley.API.Entities.IDecimalRegister Register13Period =>
            new DecimalRegister(() => Activity13Period, v => Activity13Period = v, () => Adjustment13Period, v => Adjustment13Period = v);

        public ISAPIAccountRegister Clone()
        {
            return CloneAs<ISAPIAccountRegister>();
        }
    }
}
