using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A register whose activity and adjustment are stored in its owner's columns.</summary>
    public class DecimalRegister : ISAPIDecimalRegister
    {
        private readonly MutableAmount _activity;
        private readonly MutableAmount _adjustment;

        private readonly Func<string, bool> _isDirty;

        public DecimalRegister(Func<decimal> getActivity, Action<decimal> setActivity, Func<decimal> getAdjustment, Action<decimal> setAdjustment)
        {
            _activity = new MutableAmount(getActivity, setActivity);
            _adjustment = new MutableAmount(getAdjustment, setAdjustment);
        }

        /// <summary>A register whose owner tells which of its amounts changed since they were read.</summary>
        public DecimalRegister(Func<decimal> getActivity, Action<decimal> setActivity, Func<decimal> getAdjustment, Action<decimal> setAdjustment,
            Func<string, bool> isDirty)
            : this(getActivity, setActivity, getAdjustment, setAdjustment)
        {
            _isDirty = isDirty;
        }

        /// <summary>A register whose owner keeps no values as read has no amount known to have changed.</summary>
        public bool IsPropertyDirty(string propertyName)
        {
            return _isDirty != null && _isDirty(propertyName);
        }

        public IMutableAmount Activity => _activity;

        public IMutableAmount Adjustment => _adjustment;

        public IAmount Value => new MutableAmount(() => _activity.Value + _adjustment.Value, v => { });

        public void AddActivity(decimal amount)
        {
            _activity.Value += amount;
        }
    }
}
