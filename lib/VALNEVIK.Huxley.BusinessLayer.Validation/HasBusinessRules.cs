using System;

namespace VALNEVIK.Huxley.BusinessLayer.Validation
{
    /// <summary>
    /// Marks a class whose subclasses carry business rules, so that they can be found by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class HasBusinessRules : Attribute
    {
    }
}
