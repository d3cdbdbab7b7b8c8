using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IDraftSaleEvent : IAggregateRoot
    {
        int Id { get; }

        /// <summary>Sets where the draft stands (a draft, finalised into a sale, deleted).</summary>
        void SetDraftState(VALNEVIK.Huxley.API.Enums.DraftState draftState);
    }
}
