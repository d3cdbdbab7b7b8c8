/*
 * Emits reconcile and undo-reconcile events for the current company file. Each public method first
 * reads the data-file GUID and resolves the emitter through private helpers, which throw if
 * anything is missing. It then checks its own input, builds the event through
 * ReconcileEventFactory and emits it. Every exception, including those from the helpers, is caught
 * and logged, so neither method throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.EventEmitter;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Events
{
    public class ReconciliationEventService : IReconciliationEventService
    {
        private readonly ILogger _logger;
        private readonly ISAPICompanyFile _companyFile;

        public ReconciliationEventService(ILogger logger, ICompanyFile companyFile)
        {
            _logger = logger;
            // A company file that is not an ISAPICompanyFile becomes null here. Both helpers then
            // throw, and every emit attempt ends in a logged error.
            _companyFile = companyFile as ISAPICompanyFile;
        }


        public void TryEmitReconciledEvent(IEnumerable<ISAPIAccount> accounts)
        {
            try
            {
                // The GUID and emitter are obtained before the accounts are checked. So if there
                // is no licence GUID or no emitter, an empty call logs an error instead of the
                // skip message.
                var companyFileGuid = GetDataFileGuid();

                var eventEmitter = GetEventEmitter();

                // Any() enumerates the sequence here and the factory enumerates it again, so a
                // lazily built sequence runs twice.
                if (accounts == null || !accounts.Any())
                {
                    _logger.Information(
                        $"reconciledAccounts are null. Skipping event for company file {companyFileGuid}.");
                    return;
                }


                var reconcileEvent = ReconcileEventFactory.CreateReconcileEvent(companyFileGuid, accounts);

                eventEmitter.EmitEvent(reconcileEvent);
            }
            catch (Exception ex)
            {
                _logger.ErrorException("Error occurred trying to emit reconciliation event for companyfile.", ex);
            }
        }

        public void TryEmitUndoReconcileEvent(ISAPIAccount reconciledAccount)
        {
            try
            {
                var companyFileGuid = GetDataFileGuid();

                var eventEmitter = GetEventEmitter();
                if (reconciledAccount == null)
                {
                    _logger.Information(
                        $"Undo reconcile event cannot be sent for a null account. Skipping event for DataFileGuid {companyFileGuid}");
                    return;
                }

                var undoReconcileEvent =
                    ReconcileEventFactory.CreateUndoReconcileEvent(companyFileGuid, reconciledAccount);

                eventEmitter.EmitEvent(undoReconcileEvent);
            }
            catch (Exception ex)
            {
                _logger.ErrorException("Error occurred trying to emit undo reconciliation event for companyfile.", ex);
            }
        }

        /// <summary>
        /// Resolves the emitter from the company file's container on every call. A null company
        /// file, container or resolved emitter each throws with its own message.
        /// </summary>
        private IEventEmitter GetEventEmitter()
        {
            if (_companyFile == null)
            {
                throw new Exception("Company file is null.");
            }

            if (_companyFile.Container == null)
            {
                throw new Exception("Container is not setup for the company file.");
            }

            var eventEmitter = _companyFile.Container.Resolve<IEventEmitter>();

            if (eventEmitter == null)
            {
                throw new Exception("EventEmitter is not setup for the company file.");
            }

            return eventEmitter;
        }

        private Guid GetDataFileGuid()
        {
            
            if (_companyFile == null)
            {
                throw new Exception("Company file is null.");
            }

            if (_companyFile.Licence == null || !_companyFile.Licence.DataFileGuid.HasValue)
            {
                throw new Exception("Unable to read the DataFileGuid from the companyFile.");
            }


            // GetValueOrDefault cannot fall back to an empty GUID here, because HasValue was
            // checked above.
            var companyFileGuid = _companyFile.Licence.DataFileGuid.GetValueOrDefault();
            return companyFileGuid;
        }
    }
}
