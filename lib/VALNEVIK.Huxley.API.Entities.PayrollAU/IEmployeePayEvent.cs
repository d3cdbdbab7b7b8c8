namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A pay event reported for an employee payment.
    /// </summary>
    public interface IEmployeePayEvent
    {
        int Id { get; }

        int EmployeePaymentEventId { get; }

        bool IsSent { get; }
    }
}
