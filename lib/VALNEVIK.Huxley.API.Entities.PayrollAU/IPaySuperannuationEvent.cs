using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A pay superannuation event of the company file.
    /// </summary>
    public interface IPaySuperannuationEvent : IAggregateRoot
    {
        int Id { get; }
    }
}
