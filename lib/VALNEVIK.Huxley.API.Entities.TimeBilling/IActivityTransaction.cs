using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity transaction of the company file.
    /// </summary>
    public interface IActivityTransaction : IAggregateRoot
    {
        int Id { get; }
    }
}
