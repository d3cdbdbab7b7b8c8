namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A payment summary field (an allowance, a deduction) that the user names.
    /// </summary>
    public interface INameablePaymentSummaryField : IStandardPaymentSummaryField
    {
        string Description { get; set; }
    }
}
