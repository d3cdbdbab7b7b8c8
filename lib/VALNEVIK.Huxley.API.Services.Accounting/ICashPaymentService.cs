/*
 * Extends the generic event service for cash payment events with a factory for blank lines and a
 * builder for the reversal of an existing payment.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that spends money.
    /// </summary>
    public interface ICashPaymentService : IEventService<ICashPaymentEvent>
    {
        ICashPaymentEventLine GetNewLine();

        ICashPaymentEvent GetReversal(ICashPaymentEvent originalEvent);
    }
}
