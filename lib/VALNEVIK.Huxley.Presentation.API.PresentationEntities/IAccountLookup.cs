using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Presentation.API.PresentationEntities
{
    /// <summary>An account as a pick list shows it: its identifier, name, type and parent.</summary>
    public interface IAccountLookup
    {
        int Id { get; }

        string Identifier { get; }

        string AccountName { get; }

        AccountType AccountType { get; }

        int? ParentPtr { get; }

        bool IsHeader { get; }
    }
}
