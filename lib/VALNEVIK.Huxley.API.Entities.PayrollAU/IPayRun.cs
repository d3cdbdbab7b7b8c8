using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A pay run of the company file.
    /// </summary>
    public interface IPayRun : IAggregateRoot
    {
        int Id { get; }
    }
}
