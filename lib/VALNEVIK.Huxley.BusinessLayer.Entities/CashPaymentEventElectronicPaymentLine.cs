using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An electronic payment line: the money of one earlier event paid out electronically. Each kind of earlier
    /// event has its own line class.
    /// </summary>
    public abstract class CashPaymentEventElectronicPaymentLine : CashPaymentEventLineBase, ICashPaymentEventElectronicPaymentLine
    {
    }
}
