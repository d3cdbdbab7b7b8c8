/*
 * Declares a service that tries to emit events when accounts are reconciled or a reconciliation is
 * undone.
 */
using VALNEVIK.Huxley.Services.API.Entities;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Events
{
    public interface IReconciliationEventService
    {
        void TryEmitReconciledEvent(IEnumerable<ISAPIAccount> accounts);
        void TryEmitUndoReconcileEvent(ISAPIAccount reconciledAccount);
    }
}
