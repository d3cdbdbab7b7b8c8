/*
 * Declares operations on the company file's document-number sequences, each chosen by
 * IdentifierSequenceEventType rather than by id. Lookup, next-value and increment each come in two
 * overloads, one taking an IDataSession and one without. Sales sequences have their own seeding
 * call and snapshots of current and next numbers.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The running document numbers of the company file.</summary>
    public interface ISAPIIdentifierSequenceService : ISAPIBusinessObjectService<ISAPIIdentifierSequence>
    {
        ISAPIIdentifierSequence GetNewIdentifierSequence();

        ISAPISequenceNumber GetNewSequenceNumber();

        ISAPIIdentifierSequence GetItemByEventType(IdentifierSequenceEventType eventType);

        ISAPIIdentifierSequence GetItemByEventType(IDataSession ds, IdentifierSequenceEventType eventType);

        string GetNextFormattedValue(IdentifierSequenceEventType eventType);

        string GetNextFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType);

        /// <summary>
        /// nextValue is an int here, while the account sequence service takes a long.
        /// </summary>
        string GetFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType, int nextValue);

        /// <summary>
        /// The new value arrives as an event id string rather than as a number.
        /// </summary>
        void SetSequenceValue(IDataSession ds, IdentifierSequenceEventType eventType, string eventId);

        void SetSequenceValueIfEqualsLastNumber(IDataSession ds, IdentifierSequenceEventType eventType, string eventId);

        string IncrementAndReturnFormattedValue(IdentifierSequenceEventType eventType);

        string IncrementAndReturnFormattedValue(IDataSession ds, IdentifierSequenceEventType eventType);

        void SeedSalesSequences();

        /// <summary>
        /// Returns a map from each event type to its current number as a string;
        /// GetNextSalesSequenceNumbers returns the same shape for the next numbers.
        /// </summary>
        IDictionary<IdentifierSequenceEventType, string> GetCurrentSalesSequenceNumbers();

        IDictionary<IdentifierSequenceEventType, string> GetNextSalesSequenceNumbers();
    }
}
