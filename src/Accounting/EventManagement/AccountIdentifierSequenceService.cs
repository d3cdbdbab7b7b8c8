using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for the account identifier sequence.
    /// </summary>
    [RegisterProfiledType(typeof(ISAPIAccountIdentifierSequenceService))]
    public class AccountIdentifierSequenceService
        : IdentifierSequenceServiceBase<ISAPIAccountIdentifierSequence, ISAPIAccountIdentifierSequence>,
            ISAPIAccountIdentifierSequenceService
    {
        /// <summary>
        /// This cap is written into new sequences and into upgraded legacy ones.
        /// </summary>
        private long MAX_VALUE = 9999999999999L;
        /// <summary>
        /// Creates a new instance of AccountIdentifierSequenceService with the specified company file.
        /// </summary>
        public AccountIdentifierSequenceService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// Gets a new ISAPISequenceNumber instance.
        /// </summary>
        public ISAPISequenceNumber GetNewSequenceNumber()
        {
            return ((IAccountIdentifierSequenceRepository)Repository).GetNewSequenceNumber();
        }

        /// <summary>
        /// Gets a new account identifier sequence instance with the specifed account ID.
        /// </summary>
        public ISAPIAccountIdentifierSequence GetNewItemByAccountId(IDataSession ds, int accountId)
        {
            // The new sequence has no prefix or format and uses the full cap; it is not saved
            // here.
            ISAPIAccountIdentifierSequence newLatestIdentifier = Repository.GetNewItem();
            newLatestIdentifier.SequenceNumber = GetNewSequenceNumber();
            newLatestIdentifier.AccountId = accountId;

            newLatestIdentifier.FormatSpecifier = "";
            newLatestIdentifier.MaxValue = MAX_VALUE;
            newLatestIdentifier.Prefix = "";

            return newLatestIdentifier;
        }

        /// <summary>
        /// Gets an account identifier sequence instance by a specific account ID.
        /// </summary>
        public ISAPIAccountIdentifierSequence GetItemByAccountId(IDataSession ds, int accountId)
        {
            // The lookup needs a unit of work, so ds must actually be an IUnitOfWork or the cast
            // fails.
            ISAPIAccountIdentifierSequence sapiAccountIdSequence = ((IAccountIdentifierSequenceRepository)Repository).GetItemByAccountId((IUnitOfWork)ds, accountId);

            if (sapiAccountIdSequence == null)
            {
                sapiAccountIdSequence = GetNewItemByAccountId(ds, accountId);
                // A read-only licence gets the unsaved default sequence, so any numbers drawn from
                // it are not persisted.
                if(!((ICompanyFile)CompanyFile).Licence.ReadOnlyStatus.IsReadOnly())
                {
                    InsertItem(sapiAccountIdSequence);
                }
            } else if (sapiAccountIdSequence.MaxValue == 999999L
                && sapiAccountIdSequence.Prefix == "  ")
            {
                sapiAccountIdSequence.MaxValue = MAX_VALUE;
                sapiAccountIdSequence.Prefix = "";
            }

            return sapiAccountIdSequence;
        }

        /// <summary>
        /// Gets the formatted value of an identifier sequence.
        /// </summary>
        public string GetNextFormattedValue(IDataSession ds, int accountId)
        {
            ISAPIAccountIdentifierSequence latestIdentifierSequence = GetItemByAccountId(ds, accountId);
            // This only peeks at the next number; LastNumber is left unchanged.
            return GetFormattedValue(latestIdentifierSequence, latestIdentifierSequence.SequenceNumber.LastNumber + 1);
        }

        /// <summary>
        /// Gets a formatted value of a specific identifier sequence.
        /// </summary>
        public string GetFormattedValue(IDataSession ds, int accountId, long nextValue)
        {
            ISAPIAccountIdentifierSequence latestIdentifierSequence = GetItemByAccountId(ds, accountId);
            return GetFormattedValue(latestIdentifierSequence, nextValue);
        }

        /// <summary>
        /// Sets an identifier sequence with a specific value.
        /// </summary>
        public string SetSequenceValue(IDataSession ds, int accountId, long value)
        {
            ISAPIAccountIdentifierSequence latestIdentifierSequence = GetItemByAccountId(ds, accountId);

            // This method never gets null back from GetItemByAccountId, which creates a default
            // when none exists.
            if (latestIdentifierSequence == null)
            {
                return string.Empty;
            }

            // The value is set as given, with no check against MaxValue.
            latestIdentifierSequence.SequenceNumber.LastNumber = value;

            return GetFormattedValue(latestIdentifierSequence, value);
        }

        /// <summary>
        /// Increments the value of an identifier sequence and returns it's formatted value.
        /// </summary>
        public string IncrementAndReturnFormattedValue(IDataSession ds, int accountId)
        {
            ISAPIAccountIdentifierSequence latestIdentifierSequence = GetItemByAccountId(ds, accountId);

            if (latestIdentifierSequence == null)
            {
                return string.Empty;
            }

            long nextValueBase = latestIdentifierSequence.SequenceNumber.LastNumber + 1;
            // GetValidNextNumber bounds the next number by MaxValue before it is stored as
            // LastNumber.
            long nextValue = GetValidNextNumber(nextValueBase, latestIdentifierSequence.MaxValue);

            latestIdentifierSequence.SequenceNumber.LastNumber = nextValue;

            return GetFormattedValue(latestIdentifierSequence, nextValue);
        }
    }
}
