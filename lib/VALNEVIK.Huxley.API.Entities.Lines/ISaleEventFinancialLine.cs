namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// SaleEventFinancialLine.
    /// </summary>
    public interface ISaleEventFinancialLine
    {
    }
}
