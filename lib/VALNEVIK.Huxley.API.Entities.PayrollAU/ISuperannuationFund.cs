using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationFund
    /// </summary>
    public interface ISuperannuationFund : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }
    }
}
