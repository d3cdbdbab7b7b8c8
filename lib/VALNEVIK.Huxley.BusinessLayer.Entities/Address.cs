/*
 * Holds one indexed address of a card, with street, city, postal, phone, email and contact fields;
 * Copy makes a new address carrying the same values.
 */
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>One of a card's addresses (Index 1 to 5), read with the card.</summary>
    public class Address : EntityBase, IAddress, IIndexedChild
    {
        public int Index { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        public string Phone01 { get; set; }

        public string Phone02 { get; set; }

        public string Phone03 { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string CCEmail { get; set; }

        public string WebAddress { get; set; }

        public string ContactName { get; set; }

        public string Salutation { get; set; }

        public Address Copy()
        {
            // MemberwiseClone copies every field, so the strings are shared, which cannot matter
            // since strings are immutable.
            var copy = (Address)MemberwiseClone();
            // A RecordID of 0 marks the copy as a new record, so saving it adds an address row
            // instead of overwriting the one it was copied from.
            copy.RecordID = 0;
            return copy;
        }
    }
}
