/*
 * Computes a journal line's hash code from only its account ID and amount, fed in that order to a
 * new HashGenerator, for equality-based collections and lookups.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.General;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    internal partial class JournalLineComparer : IEqualityComparer<IJournalLine>
    {
        public int GetHashCode(IJournalLine obj)
        {
            var outsideHashGenerator = new HashGenerator();
            outsideHashGenerator.Include(obj.AccountId).Include(obj.Amount);
            return outsideHashGenerator.GetHashCode();
        }
    }
}
