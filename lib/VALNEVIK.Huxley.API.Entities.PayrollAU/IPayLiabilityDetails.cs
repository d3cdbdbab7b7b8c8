namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A line of an employee's pay that a liability payment line pays.</summary>
    public interface IPayLiabilityDetails
    {
        int EmployeePaymentEventId { get; set; }

        int EmployeePaymentEventLineId { get; set; }
    }
}
