/*
 * The user property whose value is an int, read and written.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUserPropertyInt : IUserProperty
    {
        int Value { get; set; }
    }
}
