/*
 * An identifier sequence record: the event type it numbers, its prefix, format specifier and
 * maximum value, and a link to a SequenceNumber record by SequenceNumberID.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class IdentifierSequence : EntityBase, ISAPIIdentifierSequence
    {
        public IdentifierSequenceEventType SequenceType { get; set; }

        public string Prefix { get; set; }

        public string FormatSpecifier { get; set; }

        public long MaxValue { get; set; }

        public int? SequenceNumberID { get; set; }

        [ForeignKey(nameof(SequenceNumberID))]
        public SequenceNumber SequenceNumber { get; set; }

        /// <summary>
        /// Explicit member so the interface sees the sequence number as ISAPISequenceNumber; the
        /// setter casts, so assigning any other implementation throws InvalidCastException.
        /// </summary>
        ISAPISequenceNumber ISAPIIdentifierSequence.SequenceNumber
        {
            get { return SequenceNumber; }
            set { SequenceNumber = (SequenceNumber)value; }
        }

        public ISAPIIdentifierSequence Clone()
        {
            return CloneAs<ISAPIIdentifierSequence>();
        }
    }
}
