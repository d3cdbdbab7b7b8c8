/*
 * Immutable composite key of object type, context string and operation, used to look up validation
 * managers. It has value equality, so keys built separately from the same three parts find the
 * same dictionary entry.
 */
using System;

namespace VALNEVIK.Huxley.Services.Validation
{
    public class ValidationManagerKey : IEquatable<ValidationManagerKey>
    {
        /// <summary>
        /// The shorter constructors fill any omitted part with these defaults, so new
        /// ValidationManagerKey(typeof(IAccount)) equals new ValidationManagerKey(typeof(IAccount),
        /// "None", Operation.Any).
        /// </summary>
        public const string DefaultContext = "None";
        public const Operation DefaultOperation = Operation.Any;

        public ValidationManagerKey (Type type, string context, Operation operation)
        {
            this.ObjectType = type;
            this.Context = context;
            this.Operation = operation;
        }

        public ValidationManagerKey (Type type) : this(type, DefaultContext, DefaultOperation)
        { }

        public ValidationManagerKey (Type type, string context) : this(type, context, DefaultOperation)
        { }

        public ValidationManagerKey (Type type, Operation operation) : this(type, DefaultContext, operation)
        { }

        private ValidationManagerKey ()
        { }

        public Type ObjectType { get; private set; }

        public string Context { get; private set; }

        public Operation Operation { get; private set; }

        public override bool Equals (object obj)
        {
            return obj is ValidationManagerKey && this.Equals((ValidationManagerKey)obj);
        }

        public bool Equals (ValidationManagerKey other)
        {
            // Context is compared with the string == operator, which is ordinal and
            // case-sensitive, so "None" and "none" make different keys.
            return !ReferenceEquals(other, null) && this.ObjectType == other.ObjectType && this.Context == other.Context && this.Operation == other.Operation;
        }

        public static bool operator == (ValidationManagerKey key1, ValidationManagerKey key2)
        {
            // Two null keys are equal, and a null key is unequal to any instance.
            if (ReferenceEquals(key1, key2)) return true;
            if (ReferenceEquals(key1, null) || ReferenceEquals(key2, null)) return false;
            return key1.ObjectType == key2.ObjectType && key1.Context == key2.Context && key1.Operation == key2.Operation;
        }

        public static bool operator != (ValidationManagerKey key1, ValidationManagerKey key2)
        {
            return !(key1 == key2);
        }

        public override int GetHashCode ()
        {
            // Hashes the joined text of all three parts, so keys that are equal always hash alike,
            // which dictionary lookup relies on.
            return string.Format("{0}{1}{2}", ObjectType.ToString(), Context, Operation.ToString()).GetHashCode();
        }

        public override string ToString ()
        {
            return string.Format("{0}: {1}: {2}", ObjectType.ToString(), Context, Operation.ToString());
        }
    }
}
