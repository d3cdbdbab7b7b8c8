using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A card: a customer, supplier, employee or personal contact. An individual has a name (Name, and
    /// Name2 for the first name), a company has a company name.
    /// </summary>
    public interface ICard : IAggregateRoot
    {
        CardType Type { get; }

        int Id { get; }

        string Identifier { get; set; }

        bool IsIndividual { get; set; }

        string CompanyName { get; set; }

        string Name { get; set; }

        string Name2 { get; set; }

        bool IsVisible { get; set; }

        int? AssignedCurrencyId { get; set; }

        string Notes { get; set; }

        /// <summary>The addresses by their index (1 to 5).</summary>
        IDictionary<int, IAddress> Addresses { get; }

        IList<ICardCustomFieldValue> CustomFieldValues { get; }

        /// <summary>The ids of the custom list values chosen for the card.</summary>
        IList<int> CustomListValues { get; }

        /// <summary>The ids of the card's tags.</summary>
        IList<int> Tags { get; }
    }
}
