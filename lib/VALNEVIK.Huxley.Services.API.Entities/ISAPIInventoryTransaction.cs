using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIInventoryTransaction : IInventoryTransaction, ICloneable<ISAPIInventoryTransaction>
    {
        /// <summary>The pool the transaction moved units of.</summary>
        ISAPIInventoryPool TransactionInventoryPool { get; }

        /// <summary>Links the transaction to an event not yet saved (its id is taken when both are saved).</summary>
        void SetEvent(IAggregateRoot businessEvent);
    }
}
