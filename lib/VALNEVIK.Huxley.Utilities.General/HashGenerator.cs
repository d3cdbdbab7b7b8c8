/*
 * Combines values into a hash code by multiplying by 31 and adding each value's hash, starting
 * from 17; order matters and a null value adds 0.
 */
namespace VALNEVIK.Huxley.Utilities.General
{
    /// <summary>Builds a hash code from several values in turn.</summary>
    public class HashGenerator
    {
        private int _hash = 17;

        public HashGenerator Include(object value)
        {
            // unchecked lets the product wrap on overflow.
            unchecked
            {
                _hash = _hash * 31 + (value?.GetHashCode() ?? 0);
            }
            return this;
        }

        public override int GetHashCode()
        {
            return _hash;
        }

        public override bool Equals(object obj)
        {
            return obj is HashGenerator other && other._hash == _hash;
        }
    }
}
