namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A wages (salary) line of the pay.</summary>
    public interface IEmployeePaymentTemplateLine : IEmployeePaymentTemplateFinancialAndHourlyLine
    {
        int PayrollCategoryId { get; set; }
    }
}
