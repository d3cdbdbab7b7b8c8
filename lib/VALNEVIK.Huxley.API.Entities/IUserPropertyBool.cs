/*
 * The user property whose value is a bool, read and written.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUserPropertyBool : IUserProperty
    {
        bool Value { get; set; }
    }
}
