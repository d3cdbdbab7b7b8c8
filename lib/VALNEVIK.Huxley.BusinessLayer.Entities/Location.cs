using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Location : EntityBase, ISAPILocation
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// A new location can sell unless this is set otherwise.
        /// </summary>
        public bool CanSell { get; set; } = true;

        public int? AddressId { get; set; }

        /// <summary>The location's address, read and saved with it.</summary>
        [IncludeWithParent]
        [ForeignKey(nameof(AddressId))]
        public Address Address { get; set; } = new Address();

        /// <summary>
        /// This is the same Address object, not a copy. It starts as an empty Address, so it is not
        /// null unless set to null.
        /// </summary>
        IAddress ILocation.Address => Address;

        public ISAPILocation Clone()
        {
            return CloneAs<ISAPILocation>();
        }
    }
}
