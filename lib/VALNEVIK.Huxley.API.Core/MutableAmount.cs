using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>An amount whose value is read from and written to its owner's storage.</summary>
    public class MutableAmount : IMutableAmount
    {
        private readonly Func<decimal> _get;
        private readonly Action<decimal> _set;

        public MutableAmount(Func<decimal> getter, Action<decimal> setter)
        {
            _get = getter;
            _set = setter;
        }

        public decimal Value
        {
            get { return _get(); }
            set { _set(value); }
        }

        public decimal ValueInLocalCurrency => _get();

        /// <summary>An amount compares and computes as its value.</summary>
        public static implicit operator decimal(MutableAmount amount)
        {
            return amount.Value;
        }

    /// <summary>Amounts are equal when their values are.</summary>
    public override bool Equals(object obj)
    {
        return obj is IAmount other && other.Value == Value;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
    }
}
