using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The business event that pays an employee.
    /// </summary>
    public interface IEmployeePaymentEvent : IBusinessEventBase
    {
    }
}
