using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a cash receipt (receive money or bank deposit) event.</summary>
    public interface ICashReceiptEventLineBase : IBusinessEventLine, IFinanceLine, ITaxableLine, ITransferEventLine
    {
    }
}
