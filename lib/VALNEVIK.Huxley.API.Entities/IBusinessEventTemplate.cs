using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that business events are made from: its name, and whether the changes made to an event
    /// recorded from it are saved back to it.
    /// </summary>
    public interface IBusinessEventTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        bool? SaveChanges { get; set; }
    }
}
