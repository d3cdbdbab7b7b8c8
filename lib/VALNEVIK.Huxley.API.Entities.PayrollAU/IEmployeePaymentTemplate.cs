using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee payment template of the company file.
    /// </summary>
    public interface IEmployeePaymentTemplate : IAggregateRoot
    {
        int Id { get; }
    }
}
