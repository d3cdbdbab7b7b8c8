/*
 * Records how a bank-feed transaction was matched to a journal line, giving the matching type and
 * an optional journal line id with its mapped JournalLine navigation.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The approval of a bank-feed transaction against a journal line.</summary>
    public class BankFeedJournalLine : EntityBase, ISAPIBankFeedJournalLine
    {
        public int BankFeedTransactionId { get; set; }

        public int MatchingType { get; set; }

        public int? JournalLineID { get; set; }

        [ForeignKey(nameof(JournalLineID))]
        public JournalLine JournalLine { get; set; }

        /// <summary>
        /// The interface exposes the line as ISAPIJournalLine while the mapped property keeps the
        /// concrete type. The setter casts, so a value of another ISAPIJournalLine class throws
        /// InvalidCastException; null passes through.
        /// </summary>
        ISAPIJournalLine ISAPIBankFeedJournalLine.JournalLine
        {
            get { return JournalLine; }
            set { JournalLine = (JournalLine)value; }
        }

        public ISAPIBankFeedJournalLine Clone()
        {
            return CloneAs<ISAPIBankFeedJournalLine>();
        }
    }
}
