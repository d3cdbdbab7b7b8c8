using System;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Marks a rule test with the entity class it is written for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ApplyToEntityAttribute : Attribute
    {
        public ApplyToEntityAttribute(Type entityType)
        {
            EntityType = entityType;
        }

        public Type EntityType { get; }
    }
}
