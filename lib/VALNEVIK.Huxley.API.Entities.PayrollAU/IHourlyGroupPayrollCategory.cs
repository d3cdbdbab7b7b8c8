namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A hourly group payroll category of the company file.
    /// </summary>
    public interface IHourlyGroupPayrollCategory : IPayrollCategoryBase
    {
        int Id { get; }

        string GroupCalculatorKey { get; set; }
    }
}
