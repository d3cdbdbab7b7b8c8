namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A line of an employee's pay (template).</summary>
    public interface IEmployeePaymentTemplateLineBase
    {
        int Id { get; }
    }
}
