namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The tax withheld, paid to the tax office.</summary>
    public interface IPayLiabilityEventTaxLine : IPayLiabilityEventLineBase
    {
        int TaxPayrollCategoryId { get; set; }
    }
}
