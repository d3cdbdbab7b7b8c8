using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A job. The ids of its child jobs are kept with it (ChildJobIdList, which the job service maintains when a job
    /// moves under another header); the values it was read with are kept to see what a save changes.
    /// </summary>
    public class Job : EntityBase, ISAPIJob, IOriginalValueTracking
    {
        private int? _originalParentJobId;
        private bool _originalIsHeader;
        private double _originalPercentCompleted;
        private double _systemModifiedPercentComplete;
        private IdCollection _childJobIds;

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
        /// The ids of the child jobs, comma separated.
        /// </summary>
        public string ChildJobIdList { get; set; }

        [NotMapped]
        public IEnumerable<int> Children
        {
            get { return ChildrenTrackingCollection.ToList(); }
        }

        /// <summary>
        /// The child job ids, to add or remove a child when a job moves under another header.
        /// </summary>
        [NotMapped]
        public ICollection<int> ChildrenTrackingCollection
        {
            get
            {
                return _childJobIds ?? (_childJobIds = new IdCollection(ChildJobIdList, ids => ChildJobIdList = ids));
            }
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
            copy._childJobIds = null;
            return copy;
        }

        /// <summary>
        /// A list of ids that writes itself back to its comma-separated column on each change.
        /// </summary>
        private sealed class IdCollection : Collection<int>
        {
            private readonly Action<string> _write;

            public IdCollection(string ids, Action<string> write)
                : base((ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList())
            {
                _write = write;
            }

            protected override void InsertItem(int index, int item)
            {
                if (!Contains(item))
                {
                    base.InsertItem(index, item);
                    Write();
                }
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                Write();
            }

            protected override void SetItem(int index, int item)
            {
                base.SetItem(index, item);
                Write();
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                Write();
            }

            private void Write()
            {
                _write(Count == 0 ? null : string.Join(",", this));
            }
        }
    }
}
