/*
 * A location with an identifier, name and address; whether it can sell is settable, while whether
 * it is primary can only be read.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ILocation : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string Name { get; set; }

        bool IsPrimary { get; }

        bool CanSell { get; set; }

        /// <summary>The location's address.</summary>
        VALNEVIK.Huxley.API.ValueObjects.IAddress Address { get; }
    }
}
