namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A credit settlement line applied to an invoice.</summary>
    public interface ISettleSaleReturnToSaleEventLine : ISettleSaleReturnEventLineBase
    {
        int SaleEventId { get; set; }
    }
}
