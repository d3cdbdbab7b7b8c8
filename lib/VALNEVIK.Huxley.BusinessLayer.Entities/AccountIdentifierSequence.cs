/*
 * Holds how an account's document numbers are formed (prefix, format specifier and maximum value)
 * and links by SequenceNumberID to a SequenceNumber row. It exposes that link through both the
 * account-specific and the general identifier sequence interfaces.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountIdentifierSequence : EntityBase, ISAPIAccountIdentifierSequence
    {
        public int AccountId { get; set; }

        /// <summary>An account's sequence numbers its bank account's documents (cheques and payments).</summary>
        public IdentifierSequenceEventType SequenceType { get; set; } = IdentifierSequenceEventType.BankAccount;

        public string Prefix { get; set; }

        public string FormatSpecifier { get; set; }

        public long MaxValue { get; set; }

        public int? SequenceNumberID { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to SequenceNumberID; a null id means there is no linked
        /// row.
        /// </summary>
        [ForeignKey(nameof(SequenceNumberID))]
        public SequenceNumber SequenceNumber { get; set; }

        /// <summary>
        /// The setter casts, so only a SequenceNumber or null can be assigned through the
        /// interface.
        /// </summary>
        ISAPISequenceNumber ISAPIIdentifierSequence.SequenceNumber
        {
            get { return SequenceNumber; }
            set { SequenceNumber = (SequenceNumber)value; }
        }

        public ISAPIAccountIdentifierSequence Clone()
        {
            return CloneAs<ISAPIAccountIdentifierSequence>();
        }

        /// <summary>
        /// Routes the general interface's Clone to the account-specific Clone, so both give the
        /// same copy.
        /// </summary>
        ISAPIIdentifierSequence VALNEVIK.Huxley.API.Core.ICloneable<ISAPIIdentifierSequence>.Clone()
        {
            return Clone();
        }
    }
}
