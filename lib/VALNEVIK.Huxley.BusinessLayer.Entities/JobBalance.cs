using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The balance of one account for one job.
    /// </summary>
    public class JobBalance : EntityBase, ISAPIJobBalance
    {
        public decimal OpeningBalance { get; set; }

        public decimal CurrentBalance { get; set; }

        /// <summary>
        /// Only CurrentBalance moves; OpeningBalance stays as read.
        /// </summary>
        public void AddToCurrentBalance(decimal amount) { CurrentBalance += amount; }

        public int AccountId { get; set; }

        public int JobId { get; set; }

        public ISAPIJobBalance Clone()
        {
            return CloneAs<ISAPIJobBalance>();
        }
    }
}
