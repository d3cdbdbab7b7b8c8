/*
 * The user property whose value is a DateTime, read and written.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUserPropertyDateTime : IUserProperty
    {
        DateTime Value { get; set; }
    }
}
