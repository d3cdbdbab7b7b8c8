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

        public DecimalRegister(Func<decimal> getActivity, Action<decimal> setActivity, Func<decimal> getAdjustment, Action<decimal> setAdjustment)
        {
            _activity = new MutableAmount(getActivity, setActivity);
            _adjustment = new MutableAmount(getAdjustment, setAdjustment);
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
