using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A job. The ids of its child jobs are read with it (the repository sets them); the values it was read with are
    /// kept to see what a save changes.
    /// </summary>
    public class Job : EntityBase, ISAPIJob, IOriginalValueTracking
    {
        private int? _originalParentJobId;
        private bool _originalIsHeader;
        private double _originalPercentCompleted;
        private double _systemModifiedPercentComplete;
        private List<int> _children = new List<int>();
        private List<int> _childrenTracking;

        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Contact { get; set; }

        public string Manager { get; set; }

        public bool IsHeader { get; set; }

        public bool IsVisible { get; set; } = true;

        public bool IsTrackingReimbursements { get; set; }

        public int? ParentJobId { get; set; }

        public int? CustomerCardId { get; set; }

        public double PercentCompleted { get; set; }

        public decimal CachedTotalBudget { get; set; }

        public decimal CachedBudgetedAmountCompleted { get; set; }

        /// <summary>
        /// The child job ids, as the service has changed them in this session if it has (see ChildrenTrackingCollection).
        /// </summary>
        [NotMapped]
        public IEnumerable<int> Children
        {
            get { return (_childrenTracking ?? _children).ToList(); }
        }

        /// <summary>
        /// The child job ids as the service changes them while jobs move between headers (starting from the ids read).
        /// </summary>
        [NotMapped]
        public ICollection<int> ChildrenTrackingCollection
        {
            get { return _childrenTracking ?? (_childrenTracking = _children.ToList()); }
        }

        /// <summary>
        /// Sets the ids of the child jobs, as read from the store; a change the service made in this session stays.
        /// </summary>
        public void SetChildren(IEnumerable<int> childJobIds)
        {
            _children = childJobIds.ToList();
        }

        [NotMapped]
        public TrackedValue<int?> TrackParentJobId
        {
            get { return new TrackedValue<int?>(_originalParentJobId, () => ParentJobId, v => ParentJobId = v); }
        }

        [NotMapped]
        public TrackedValue<bool> TrackIsHeader
        {
            get { return new TrackedValue<bool>(_originalIsHeader, () => IsHeader, v => IsHeader = v); }
        }

        [NotMapped]
        public TrackedValue<double> TrackPercentComplete
        {
            get { return new TrackedValue<double>(_originalPercentCompleted, () => PercentCompleted, v => PercentCompleted = v); }
        }

        /// <summary>
        /// The percent completed that the service last worked out itself (for a header job from its jobs' budgets).
        /// </summary>
        [NotMapped]
        public TrackedValue<double> TrackSystemModifyPercentComplete
        {
            get { return new TrackedValue<double>(_originalPercentCompleted, () => _systemModifiedPercentComplete, v => _systemModifiedPercentComplete = v); }
        }

        public void AcceptOriginalValues()
        {
            _originalParentJobId = ParentJobId;
            _originalIsHeader = IsHeader;
            _originalPercentCompleted = PercentCompleted;
            _systemModifiedPercentComplete = PercentCompleted;
        }

        public ISAPIJob Clone()
        {
            var copy = (Job)CloneAs<ISAPIJob>();
            copy._children = _children.ToList();
            copy._childrenTracking = null;
            return copy;
        }
    }
}
