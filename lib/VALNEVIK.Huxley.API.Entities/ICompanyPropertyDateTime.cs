/*
 * Gives a company property a date and time value, which cannot be null.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompanyPropertyDateTime : ICompanyProperty
    {
        DateTime Value { get; set; }
    }
}
