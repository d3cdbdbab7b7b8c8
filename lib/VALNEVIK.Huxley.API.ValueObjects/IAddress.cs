/*
 * Holds a card address as plain strings: the postal parts, phones, fax, email with a copy address,
 * a web address, and a contact with a salutation.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>One of a card's addresses with its contact details.</summary>
    public interface IAddress : IDomainObject
    {
        string Street { get; set; }

        string City { get; set; }

        string State { get; set; }

        string PostalCode { get; set; }

        string Country { get; set; }

        /// <summary>
        /// The three phone numbers are numbered slots, not a list, so callers reach each one by
        /// name.
        /// </summary>
        string Phone01 { get; set; }

        string Phone02 { get; set; }

        string Phone03 { get; set; }

        string Fax { get; set; }

        string Email { get; set; }

        string CCEmail { get; set; }

        string WebAddress { get; set; }

        string ContactName { get; set; }

        string Salutation { get; set; }
    }
}
