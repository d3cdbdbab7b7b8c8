using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// One id saved under a name (a saved selection of items).
    /// </summary>
    public interface ISavedSelectedItem : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        int SelectedItemId { get; set; }
    }
}
