using System;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Marks a rule test with when it applies (in general, to a new entity, on save).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EntityValidationMethodAttribute : Attribute
    {
        public EntityValidationMethodAttribute(EntityValidationTypes type)
        {
            Type = type;
        }

        public EntityValidationTypes Type { get; }
    }
}
