/*
 * Validates an account aggregate in three levels: the account, its banking detail value object,
 * then that object's nested bank details. Every result goes into one list in that order. The
 * validation service is created from the stored company file on each call. The same data session
 * is passed unchanged to every Validate call. A nested level is checked only when its cast to the
 * expected value-object type succeeds.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core.Managers;
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( ISAPIAccount ) )]
    public class AccountAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public AccountAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// The root is cast directly, so a root that is not an account throws here before any
        /// validation runs.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // Type cast to the appropriate aggregate root
            VALNEVIK.Huxley.API.Entities.IAccount account = (VALNEVIK.Huxley.API.Entities.IAccount)aggregateRoot;

            // Create list to hold validation results
            List<IValidationResult> results = new List<IValidationResult>();

            // Get validation service
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>( _companyFile );

            // Validate the account first
            var specificResult = validationService.Validate( account, _companyFile, dataSession );
            results.AddRange( specificResult );

            // And then validate the subobjects
            var bankingDetails = account.BankingDetails as VALNEVIK.Huxley.API.ValueObjects.IAccountBankDetail;
            // A null or differently typed BankingDetails skips both nested checks, so only the
            // account's own results come back.
            if ( bankingDetails != null )
            {
                var accountBankingDetails = validationService.Validate( bankingDetails, _companyFile, dataSession );
                results.AddRange( accountBankingDetails );

                // Bank details is the one that has related banking entities, so hang off that
                var bankDetail = bankingDetails.BankDetails as VALNEVIK.Huxley.API.ValueObjects.IBankingDetails;
                // The inner bank details are reached only through the outer banking detail, so
                // they are never checked when the outer object is absent.
                if ( bankDetail != null )
                {
                    var detailResult = validationService.Validate( bankDetail, _companyFile, dataSession );
                    results.AddRange( detailResult );
                }
            }

            // Returns an empty list when no level produced a result.
            return results;
        }
    }
}
