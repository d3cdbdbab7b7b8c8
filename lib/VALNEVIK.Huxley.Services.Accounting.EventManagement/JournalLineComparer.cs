using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of JournalLineComparer: two lines are equal when they post the same amount to the
    /// same account and job on the same side.
    /// </summary>
    internal partial class JournalLineComparer
    {
        public bool Equals(IJournalLine x, IJournalLine y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.AccountId == y.AccountId
                   && x.JobId == y.JobId
                   && x.IsCredit == y.IsCredit
                   && x.Amount.Value == y.Amount.Value;
        }
    }
}
