using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobBalance : IAggregateRoot
    {
        int Id { get; }

        int AccountId { get; set; }

        int JobId { get; set; }
    }
}
