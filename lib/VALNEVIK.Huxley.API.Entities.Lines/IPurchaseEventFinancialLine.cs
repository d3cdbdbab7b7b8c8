namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// PurchaseEventFinancialLine.
    /// </summary>
    public interface IPurchaseEventFinancialLine
    {
    }
}
