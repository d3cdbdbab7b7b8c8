using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A card. Customers, suppliers, employees and personal cards are its subclasses (each a table of its own
    /// beside the Card table); the addresses and custom field values are read with the card.
    /// </summary>
    public class Card : EntityBase, ISAPICard
    {
        public CardType Type { get; set; }

        public string Identifier { get; set; }

        public bool IsIndividual { get; set; }

        public string CompanyName { get; set; }

        public string Name { get; set; }

        public string Name2 { get; set; }

        public bool IsVisible { get; set; } = true;

        public int? AssignedCurrencyId { get; set; }

        public string Notes { get; set; }

        [IncludeWithParent]
        public List<Address> AddressItems { get; set; } = new List<Address>();

        [IncludeWithParent]
        public List<CardCustomFieldValue> CustomFieldValueItems { get; set; } = new List<CardCustomFieldValue>();

        public List<int> CustomListValues { get; set; } = new List<int>();

        public List<int> Tags { get; set; } = new List<int>();

        [NotMapped]
        public IDictionary<int, IAddress> Addresses => new InterfaceDictionary<IAddress, Address>(AddressItems);

        [NotMapped]
        public IList<ICardCustomFieldValue> CustomFieldValues =>
            new InterfaceList<ICardCustomFieldValue, CardCustomFieldValue>(CustomFieldValueItems);

        IList<int> ICard.CustomListValues => CustomListValues;

        IList<int> ICard.Tags => Tags;

        /// <summary>
        /// Takes the details that every kind of card has (names, notes, addresses, custom fields, custom lists,
        /// tags) from another card; the type stays this card's.
        /// </summary>
        public void CopyFrom(Card card)
        {
            Identifier = card.Identifier;
            IsIndividual = card.IsIndividual;
            CompanyName = card.CompanyName;
            Name = card.Name;
            Name2 = card.Name2;
            IsVisible = card.IsVisible;
            AssignedCurrencyId = card.AssignedCurrencyId;
            Notes = card.Notes;
            AddressItems = card.AddressItems.Select(a => a.Copy()).ToList();
            CustomFieldValueItems = card.CustomFieldValueItems
                .Select(v => new CardCustomFieldValue { Index = v.Index, Value = v.Value }).ToList();
            CustomListValues = card.CustomListValues.ToList();
            Tags = card.Tags.ToList();
        }

        public ISAPICard Clone()
        {
            return CloneAs<ISAPICard>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (Card)base.Duplicate();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
