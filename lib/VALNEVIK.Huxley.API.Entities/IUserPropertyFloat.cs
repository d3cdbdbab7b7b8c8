/*
 * The user property whose value is a float, read and written.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUserPropertyFloat : IUserProperty
    {
        float Value { get; set; }
    }
}
