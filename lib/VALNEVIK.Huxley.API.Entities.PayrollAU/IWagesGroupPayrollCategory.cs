namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A wages group payroll category of the company file.
    /// </summary>
    public interface IWagesGroupPayrollCategory : IPayrollCategoryBase
    {
        int Id { get; }

        string GroupCalculatorKey { get; set; }
    }
}
