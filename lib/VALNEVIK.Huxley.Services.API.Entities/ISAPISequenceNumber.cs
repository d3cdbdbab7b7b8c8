using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The last number handed out by a sequence.</summary>
    public interface ISAPISequenceNumber : IAggregateRoot
    {
        int Id { get; }

        long LastNumber { get; set; }
    }
}
