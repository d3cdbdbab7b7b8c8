using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A pay event reported for an employee payment.
    /// </summary>
    public class EmployeePayEvent : EntityBase, IEmployeePayEvent
    {
        public int PayRunId { get; set; }

        public int EmployeePaymentEventId { get; set; }

        public bool IsSent { get; set; }
    }
}
