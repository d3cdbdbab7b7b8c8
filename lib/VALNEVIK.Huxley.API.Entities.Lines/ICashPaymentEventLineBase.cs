using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a cash payment (spend money) event.</summary>
    public interface ICashPaymentEventLineBase : IBusinessEventLine, IFinanceLine, ITaxableLine, ITransferEventLine
    {
    }
}
