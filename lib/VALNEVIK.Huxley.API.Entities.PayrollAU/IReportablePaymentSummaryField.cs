namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A field of the payment summary that an electronic reporting template reports.
    /// </summary>
    public interface IReportablePaymentSummaryField : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }

        string Name { get; set; }

        string GeneratedDescription { get; set; }
    }
}
