using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An i box superannuation fund of the company file.
    /// </summary>
    public interface IIBoxSuperannuationFund : IAggregateRoot
    {
        int Id { get; }
    }
}
