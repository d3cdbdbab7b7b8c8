using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities
{
    /// <summary>
    /// An amount kept by its owner: reads and writes go through the owner's getter and setter.
    /// </summary>
    [Serializable]
    public class MutableAmount : IMutableAmount
    {
        private readonly Func<decimal> _getter;
        private readonly Action<decimal> _setter;

        public MutableAmount(Func<decimal> getter, Action<decimal> setter)
        {
            _getter = getter;
            _setter = setter;
        }

        public decimal Value
        {
            get { return _getter(); }
            set { _setter(value); }
        }
    }
}
