namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A tax payroll category of the company file.
    /// </summary>
    public interface ITaxPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
