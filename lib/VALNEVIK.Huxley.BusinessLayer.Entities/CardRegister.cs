/*
 * Holds one card's activity and adjustment for a year and month, keyed by CardRegisterKey, which
 * the key constructor reads from and GetKey builds again. AcceptOriginalValues records the amounts
 * as read. The Register wrapper then reports a field as changed only when its current value
 * differs from that recorded one. AcceptOriginalValues must be called after the row is read, or
 * comparisons run against zero.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A card's activity and adjustment in one month.</summary>
    public class CardRegister : EntityBase, ISAPICardRegister, IOriginalValueTracking
    {
        public CardRegister()
        {
        }

        /// <summary>
        /// Takes only the card, year and month from the key; the amounts start at 0.
        /// </summary>
        public CardRegister(CardRegisterKey key)
        {
            CardId = key.CardId;
            Year = key.Year;
            Month = key.Month;
        }

        public MonthsOfYear Month { get; set; }

        public int Year { get; set; }

        public int CardId { get; set; }

        public decimal Activity { get; set; }

        public decimal Adjustment { get; set; }

        /// <summary>The row's change counter, a column that the batch read selects.</summary>
        public byte[] ChangeCtr { get; set; }

        /// <summary>The activity and adjustment as they were read (none for a new register).</summary>
        private decimal _readActivity;
        private decimal _readAdjustment;

        /// <summary>
        /// Each read builds a new wrapper over the two fields, passing IsAmountChanged so that the
        /// wrapper can ask whether either amount moved since it was read.
        /// </summary>
        [NotMapped]
        public IDecimalRegister Register =>
            new DecimalRegister(() => Activity, v => Activity = v, () => Adjustment, v => Adjustment = v, IsAmountChanged);

        /// <summary>
        /// Example: read Activity 150 and call this; setting Activity to 175 makes
        /// IsAmountChanged("Activity") true, and setting it back to 150 makes it false again.
        /// Without this call a new register reports any nonzero amount as changed.
        /// </summary>
        public void AcceptOriginalValues()
        {
            _readActivity = Activity;
            _readAdjustment = Adjustment;
        }

        private bool IsAmountChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Activity):
                    return Activity != _readActivity;
                case nameof(Adjustment):
                    return Adjustment != _readAdjustment;
                default:
                    // Any name other than the two amounts counts as unchanged.
                    return false;
            }
        }

        /// <summary>
        /// Gives back the key the key constructor takes, so new CardRegister(r.GetKey()) addresses
        /// the same card and month.
        /// </summary>
        public CardRegisterKey GetKey()
        {
            return new CardRegisterKey(CardId, Year, Month);
        }

        public ISAPICardRegister Clone()
        {
            return CloneAs<ISAPICardRegister>();
        }
    }
}
