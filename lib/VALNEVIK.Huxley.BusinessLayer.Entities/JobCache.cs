using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Running totals of a job. The 13th-period totals are kept apart from the others.
    /// </summary>
    public class JobCache : EntityBase, ISAPIJobCache
    {
        public int JobId { get; set; }

        /// <summary>
        /// The job, set when the cache is saved with a new job.
        /// </summary>
        [ForeignKey(nameof(JobId))]
        public Job Job { get; set; }

        public decimal Income { get; set; }

        public decimal Cost { get; set; }

        public decimal Expense { get; set; }

        public decimal Income13Period { get; set; }

        public decimal Cost13Period { get; set; }

        public decimal Expense13Period { get; set; }

        /// <summary>
        /// The Add methods accumulate: the same amount applied twice counts twice, and a negative
        /// amount reduces the total.
        /// </summary>
        public void AddToIncome(decimal amount) { Income += amount; }

        public void AddToCost(decimal amount) { Cost += amount; }

        public void AddToExpense(decimal amount) { Expense += amount; }

        public void AddToIncome13Period(decimal amount) { Income13Period += amount; }

        public void AddToCost13Period(decimal amount) { Cost13Period += amount; }

        public void AddToExpense13Period(decimal amount) { Expense13Period += amount; }

        public ISAPIJobCache Clone()
        {
            return CloneAs<ISAPIJobCache>();
        }
    }
}
