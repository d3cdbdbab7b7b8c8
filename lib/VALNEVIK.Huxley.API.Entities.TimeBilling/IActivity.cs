using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity of the company file.
    /// </summary>
    public interface IActivity : IAggregateRoot
    {
        int Id { get; }
    }
}
