/*
 * Declares running-number operations for each account on top of the business-object service:
 * creating and reading an account's sequence, formatting a given value, setting the sequence, and
 * incrementing it to return the next formatted number. Every operation except GetNewSequenceNumber
 * works by account id within a data session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The running numbers of each account (e.g. cheque numbers).</summary>
    public interface ISAPIAccountIdentifierSequenceService : ISAPIBusinessObjectService<ISAPIAccountIdentifierSequence>
    {
        ISAPISequenceNumber GetNewSequenceNumber();

        ISAPIAccountIdentifierSequence GetNewItemByAccountId(IDataSession ds, int accountId);

        ISAPIAccountIdentifierSequence GetItemByAccountId(IDataSession ds, int accountId);

        string GetNextFormattedValue(IDataSession ds, int accountId);

        string GetFormattedValue(IDataSession ds, int accountId, long nextValue);

        string SetSequenceValue(IDataSession ds, int accountId, long value);

        string IncrementAndReturnFormattedValue(IDataSession ds, int accountId);
    }
}
