namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A field the employer names, with the description it shows on the employee's payment summary.</summary>
    public interface INameableEmployeePaymentSummaryField : IStandardEmployeePaymentSummaryField
    {
        string Description { get; set; }
    }
}
