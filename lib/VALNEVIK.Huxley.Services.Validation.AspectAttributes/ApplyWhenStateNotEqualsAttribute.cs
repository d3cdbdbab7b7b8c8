using System;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.Services.Validation.AspectAttributes
{
    /// <summary>
    /// Marks a rule test as one that does not apply to a document in the given state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ApplyWhenStateNotEqualsAttribute : Attribute
    {
        public ApplyWhenStateNotEqualsAttribute(DocumentState state)
        {
            State = state;
        }

        public DocumentState State { get; }
    }
}
