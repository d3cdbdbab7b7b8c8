namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A timebilling line of a SaleOrder template.
    /// </summary>
    public interface ISaleOrderTimeBillingLineTemplate : ISaleOrderFinancialLineTemplate
    {

    }
}
