using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Combine;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.Services.API.Combine;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Combine
{
    [RegisterProfiledType(typeof(ICombineAccountsService), ProductCode.Undefined, ComplianceRegion.Undefined)]
    [EndpointContract(typeof(ICombineAccountsService))]
    public class CombineAccountsService : Service, ISAPICombineAccountsService
    {
        private ISAPIValidationService _validationService;

        #region Constructor

        /// <summary>
        /// Create the service, ok to new this up
        /// </summary>
        /// <param name="cf"></param>
        public CombineAccountsService(ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion

        /// <summary>
        /// A new AccountPair object is needed to pass to the CombineAccounts method
        /// </summary>
        /// <returns></returns>
        public IAccountPair GetNewAccountPair()
        {
            return new AccountPair();
        }

        /// <summary>
        /// Combines the Accounts in the given AccountPair into the PrimaryAccount.
        /// Delete the SecondaryAccount.
        /// Be aware that this can result in loss of data as it performs movement and reassignment of transactions.
        /// </summary>
        /// <param name="accountPair"></param>
        /// <returns>true if successful</returns>
        public bool CombineAccounts(IAccountPair accountPair)
        {
            // Deleting the secondary account is the default for this overload.
            return CombineAccounts(accountPair, true);
        }

        /// <summary>
        /// Combines the Accounts in the given AccountPair into the PrimaryAccount,
        /// with the option to delete the SecondaryAccount afterwards.
        /// Be aware that this can result in loss of data as it performs movement and reassignment of transactions.
        /// </summary>
        /// <param name="accountPair"></param>
        /// <param name="deleteSecondaryAccount">true to delete the SecondaryAccount</param>
        /// <returns>true if successful</returns>
        public bool CombineAccounts(IAccountPair accountPair, bool deleteSecondaryAccount)
        {
            // Validate entity
            var validationResults = Validate(accountPair);
            // Only Error severity blocks the combine. Warnings pass silently.
            if (validationResults.Any(x => x.Severity == Severity.Error))
            {
                throw new HuxleyValidationException(validationResults);
            }

            bool success;
            // The combine and the optional delete share one transaction scope.
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                // The financial data and company settings are moved before the account records are
                // combined, so all three steps run in one unit of work in this order.
                success = DatabaseHelper.ApplyDatabaseChange(CompanyFile, uow =>
                    {
                        // service communication performed
                        CompanyFile.Application.CreateService<ISAPIAccountFinancialService>(CompanyFile).CombineAccounts(uow, accountPair);
                        // Company settings are updated inside the same unit of work as the
                        // financial data, so a failure in either step fails this whole change.
                        CompanyFile.Application.CreateService<ISAPICompanySettingsService>(CompanyFile).CombineAccounts(uow, accountPair);

                        // Combine Account records
                        RepositoryFactory.ProcessAspect<ICombineAccounts>(CompanyFile.ProductProfile, uow, (_rep, _uow, _args) => _rep.CombineAccounts(_uow, _args[0] as IAccountPair), new object[] { accountPair });
                    });


                // The delete runs only when the combine reported success and the caller asked for
                // deletion.
                if (success & deleteSecondaryAccount)
                {
                    success = DatabaseHelper.ApplyDatabaseChange(CompanyFile, uow =>
                    {
                        var accountService = CompanyFile.Application.CreateService<ISAPIAccountService>(CompanyFile);

                        // Registers that reference the secondary account are removed before the
                        // account itself is deleted.
                        accountService.DeleteAllReferencedAccountsRegisters(uow, accountPair.SecondaryAccountId);

                        // The account is fetched inside the delete's unit of work, after the
                        // combine has completed.
                        var account = accountService.GetItemById(uow, accountPair.SecondaryAccountId);
                        accountService.DeleteItem(uow, account);
                    });
                }

                // The scope is completed whenever this line is reached, even when success is
                // false. An exception leaves it uncompleted.
                scope.Complete();
            }

            return success;
        }

        #region Validation

        /// <summary>
        /// Get validation service
        /// </summary>
        private ISAPIValidationService ValidationService
        {
            get
            {
                // The validation service is created once per instance on first use. This lazy
                // creation is not guarded for concurrent access.
                if (_validationService == null)
                {
                    // A direct cast throws InvalidCastException if the created service is not an
                    // ISAPIValidationService.
                    _validationService = (ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
                }

                return _validationService;
            }
        }

        /// <summary>
        /// Validates the supplied entity.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <returns>A collection of <see cref="IValidationResult"/>. The collection will be empty if no validation issues were found.</returns>
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ValidationService.Validate(entity);
        }

        /// <summary>
        /// Validates the supplied entity, where instead of validating all properties the focus is on only the supplied set of property names.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="propertyName">A property name of the instances corresponding type used to limit the scope of validation.</param>
        /// <returns>A collection of <see cref="IValidationResult"/>. The collection will be empty if no validation issues were found.</returns>
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ValidationService.Validate(entity, propertyName);
        }

        /// <summary>
        /// Gets the all validation rules that apply to the specific type
        /// </summary>
        /// <param name="t">The type of validation rules to retrieve</param>
        /// <returns>A collection of validation rules</returns>
        /// <remarks>Does not return restrictions for navigation properties</remarks>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ValidationService.GetValidationRules(t);
        }

        /// <summary>
        /// Validates a known set of properties in an entity.
        /// </summary>
        /// <param name="entity">The entity that holds the properties you wish to validate.</param>
        /// <param name="propertyNames">The names of the properties you wish to validate.</param>
        /// <returns>A collection of validation outcomes.</returns>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            return ValidationService.Validate(entity, propertyNames);
        }

        #endregion
    }
}
