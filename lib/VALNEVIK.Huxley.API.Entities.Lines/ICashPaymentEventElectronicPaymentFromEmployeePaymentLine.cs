namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An electronic payment line paying out an employee's pay.</summary>
    public interface ICashPaymentEventElectronicPaymentFromEmployeePaymentLine : ICashPaymentEventElectronicPaymentLine
    {
        int EmployeePaymentEventId { get; set; }
    }
}
