namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a receipt that collects a finance charge.</summary>
    public interface ICashReceiptEventFinanceChargeLine : ICashReceiptEventLineBase
    {
    }
}
