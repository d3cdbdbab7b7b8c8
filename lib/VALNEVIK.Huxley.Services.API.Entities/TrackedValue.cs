using System;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A value with the value it had when its record was read (OldValue): Value reads and writes the record's current value.
    /// </summary>
    public class TrackedValue<T>
    {
        private readonly Func<T> _get;
        private readonly Action<T> _set;

        public TrackedValue(T oldValue, Func<T> get, Action<T> set)
        {
            OldValue = oldValue;
            _get = get;
            _set = set;
        }

        public T OldValue { get; private set; }

        public T Value
        {
            get { return _get(); }
            set { _set(value); }
        }
    }
}
