using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An electronic payment line paying out an employee's pay.</summary>
    public class CashPaymentEventElectronicPaymentFromEmployeePaymentLine : CashPaymentEventElectronicPaymentLine, ICashPaymentEventElectronicPaymentFromEmployeePaymentLine
    {
        public int EmployeePaymentEventId { get; set; }
    }
}
