/*
 * Holds a value as it was first read, and it cannot be changed after construction. It converts
 * implicitly to T, and it equals either another holder or a bare T with the same value.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The value a property had when its record was read, kept to see what a save changes.
    /// </summary>
    public class TrackingReference<T>
    {
        public TrackingReference(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        public static implicit operator T(TrackingReference<T> reference)
        {
            // A null reference converts to default(T), for example null for a string or 0 for an
            // int.
            return reference == null ? default(T) : reference.Value;
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as TrackingReference<T>;
            // Equality with a bare T lets a tracked value be compared directly with a current
            // value.
            return other != null ? EqualityComparer<T>.Default.Equals(Value, other.Value) : obj is T value && EqualityComparer<T>.Default.Equals(Value, value);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(Value);
        }
    }
}
