/*
 * The user property whose value is a string, read and written.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUserPropertyString : IUserProperty
    {
        string Value { get; set; }
    }
}
