using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A tag that can be put on cards and other records.
    /// </summary>
    public interface ITag : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        string Label { get; set; }
    }
}
