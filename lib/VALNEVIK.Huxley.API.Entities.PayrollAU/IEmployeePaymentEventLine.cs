namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A wages (salary) line of the pay.</summary>
    public interface IEmployeePaymentEventLine : IEmployeePaymentEventFinancialAndHourlyLine
    {
        int PayrollCategoryId { get; set; }
    }
}
