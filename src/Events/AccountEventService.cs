/*
 * Emits an account-detail event for the current company file on a best-effort basis. The account,
 * the company file, its container, the licence GUID and the resolved emitter are checked in turn,
 * and if any is missing the method logs it and skips the event. The payload comes from the
 * injected factory. Every exception is caught and logged, so callers never see a failure.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Utilities.EventEmitter;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Events
{
    public class AccountEventService : IAccountEventService
    {
        private readonly ILogger _logger;
        private readonly ISAPICompanyFile _companyFile;
        private readonly IAccountEventFactory _accountEventFactory;

        public AccountEventService(ILogger logger, ICompanyFile companyFile,
            IAccountEventFactory accountEventFactory)
        {
            _logger = logger;
            // The cast yields null when the given company file is not an ISAPICompanyFile. The
            // method below treats that case as a logged skip, not an error.
            _companyFile = companyFile as ISAPICompanyFile;
            _accountEventFactory = accountEventFactory;
        }

        public void TryEmitAccountEvent(IAccount account,
            AccountEventAction action)
        {
            try
            {
                if (account == null)
                {
                    _logger.Information("Unable to emit a null event.");
                    return;
                }
                if (_companyFile == null || _companyFile.Container == null)
                {
                    _logger.Information(
                        $"companyFile or CompanyFile.Container is null. Skipping event for account number {account.Identifier}.");
                    return;
                }

                if (_companyFile.Licence == null || !_companyFile.Licence.DataFileGuid.HasValue)
                {
                    _logger.Information(
                        $"companyFile.Licence is null or companyFile.Licence.DataFileGuid is null. Skipping event for account number {account.Identifier}.");
                    return;
                }

                // The emitter is resolved from the company file's container on each call rather
                // than kept in a field.
                var eventEmitter = _companyFile.Container.Resolve<IEventEmitter>();

                if (eventEmitter == null)
                {
                    _logger.Information(
                        $"Event Emitter is null. Skipping event for account ID {account.Identifier}.");
                    return;
                }

                _logger.Information($"Emitting event for account ID {account.Identifier}.");

                // Value cannot throw here, because the earlier check returned when DataFileGuid
                // had no value.
                var cdfId = _companyFile.Licence.DataFileGuid.Value;

                var createAccountEvent = _accountEventFactory.CreateAccountEvent(cdfId, account, action);

                eventEmitter.EmitEvent(createAccountEvent);
            }
            catch (Exception ex)
            {
                _logger.ErrorException("The TryEmitBankFeedEvent failed miserably", ex);
            }
        }
    }
}
