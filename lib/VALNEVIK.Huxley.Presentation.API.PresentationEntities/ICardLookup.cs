/*
 * Declares the read-only fields a pick list shows for one card: its type, names, visibility,
 * current balance and an optional foreign currency id, all as getters.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Presentation.API.PresentationEntities
{
    /// <summary>A card as a pick list shows it.</summary>
    public interface ICardLookup
    {
        int Id { get; }

        byte[] ChangeCtr { get; }

        CardType Type { get; }

        string Identifier { get; }

        string Name { get; }

        string Name2 { get; }

        string CompanyName { get; }

        bool IsIndividual { get; }

        bool IsVisible { get; }

        decimal CurrentBalance { get; }

        int? ForeignCurrencyId { get; }
    }
}
