namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;

    /// <summary>
    /// Rule collection for <see cref="IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine"/>.
    /// </summary>
    public class EmployeePaymentEventSuperannuationDeductionBeforeTaxLineRuleCollection : RuleCollection<IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine>
    {
    }
}
