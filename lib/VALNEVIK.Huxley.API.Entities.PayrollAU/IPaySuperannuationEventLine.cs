namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The superannuation of one line of an employee's pay, paid to the employee's fund.</summary>
    public interface IPaySuperannuationEventLine : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }

        int EmployeePaymentEventId { get; set; }

        int EmployeePaymentEventLineId { get; set; }

        int SuperannuationFundId { get; set; }

        /// <summary>The superannuation payable account the amount is paid off.</summary>
        int AccountId { get; set; }

        decimal Amount { get; set; }
    }
}
