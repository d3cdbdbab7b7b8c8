using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    /// <summary>
    /// The other half of the NZ employee payment service: a pay recorded by the NZ payroll is an employee payment
    /// event, so it is reversed as the employee payment service reverses one.
    /// </summary>
    public partial class NZEmployeePaymentEventService
    {
        public override IEmployeePaymentEvent GetReversal(IEmployeePaymentEvent originalEvent)
        {
            return new global::Huxley.Services.PayrollAU.EventManagement.EmployeePaymentEventService(CompanyFile).GetReversal(originalEvent);
        }
    }
}
