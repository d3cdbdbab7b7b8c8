using VALNEVIK.Huxley.API.Core;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobBudget : EntityBase, ISAPIJobBudget, IOriginalValueTracking
    {
        public int JobId { get; set; }

        public int AccountId { get; set; }

        public decimal BudgetAmount { get; set; }

        [NotMapped]
        public IMutableAmount Budget => _budget ?? (_budget = new MutableAmount(() => BudgetAmount, v => BudgetAmount = v));

        private MutableAmount _budget;

        private decimal _firstLoadedBudget;

        /// <summary>
        /// The budget as it was read (zero for a new budget), so that a save adds only the difference to the job.
        /// </summary>
        [NotMapped]
        public IAmount FirstLoadedBudget => new MutableAmount(() => _firstLoadedBudget, v => { });

        /// <summary>The job and account as they were read (none for a new budget).</summary>
        [NotMapped]
        public TrackingReference<int?> TrackJobId { get; private set; } = new TrackingReference<int?>(null);

        [NotMapped]
        public TrackingReference<int?> TrackAccountId { get; private set; } = new TrackingReference<int?>(null);

        public void AcceptOriginalValues()
        {
            _firstLoadedBudget = BudgetAmount;
            TrackJobId = new TrackingReference<int?>(JobId);
            TrackAccountId = new TrackingReference<int?>(AccountId);
        }

        public ISAPIJobBudget Clone()
        {
            var copy = (JobBudget)CloneAs<ISAPIJobBudget>();
            // The copy gets its own amount over its own budget.
            copy._budget = null;
            return copy;
        }
    }
}
