/*
 * Supplies a company file's accounting properties and lets callers update them. A read first
 * checks the current service operation context for a cached copy. If none is found, it opens a
 * read-only unit of work and calls the session overload, which copies the repository's values into
 * a DTO. It then stores that DTO in the context. An update runs the repository write inside a
 * transaction scope, which is completed only if the write returns normally.
 */
using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.DTOs;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Core.OperationsCache;
using VALNEVIK.Huxley.Shared.Extensions;
using AccountingPropertiesDTO = VALNEVIK.Huxley.BusinessLayer.DTOs.AccountingPropertiesDTO;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// WCF service 
    /// </summary>
    [EndpointContract(typeof(IAccountingPropertiesService))]
    [RegisterProfiledType(typeof (IAccountingPropertiesService), ProductCode.All, ComplianceRegion.Global)]
    public class AccountingPropertiesService : Service, ISAPIAccountingPropertiesService
    {
        /// <summary>
        /// Key under which the read result is cached in the current operation context, so repeated
        /// reads within one operation return the same object.
        /// </summary>
        private const string AccountingPropertiesServiceContextCacheKey = nameof(AccountingPropertiesService) + "_CP";
        private IAccountingPropertiesRepository _accountingPropertiesRepository;

        /// <summary>
        /// The repository is created on first access and then reused for the lifetime of this
        /// service instance.
        /// </summary>
        private IAccountingPropertiesRepository AccountingPropertiesRepository =>
            _accountingPropertiesRepository ??
            (_accountingPropertiesRepository = new AccountingPropertiesRepository());

        public AccountingPropertiesService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        #region IAccountingPropertiesService Members

        public IAccountingProperties GetAccountingProperties()
        {
            IAccountingProperties accountingProperties;
            // Caching only happens when there is a current operation context; outside one, every
            // call reads from the database.
            if ((ServiceOperationContext.Current != null) &&
                ServiceOperationContext.Current.TryGetContextData(AccountingPropertiesServiceContextCacheKey,
                    out accountingProperties))
            {
                return accountingProperties;
            }

            // The unit of work is disposed before the result is cached, so only the copied DTO
            // outlives it.
            using (var uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
            {
                accountingProperties = GetAccountingProperties(uow);
            }

            if (ServiceOperationContext.Current != null)
            {
                // Later calls in the same operation get this same instance through the check
                // above.
                ServiceOperationContext.Current.SetContextData(AccountingPropertiesServiceContextCacheKey, accountingProperties);
            }

            return accountingProperties;
        }

        public IAccountingProperties GetAccountingProperties(IDataSession ds)
        {
            // The session must be an IDataContext, and the repository result must be an
            // IIntAccountingProperties; otherwise the casts throw InvalidCastException.
            var accountingProperties = (IIntAccountingProperties)AccountingPropertiesRepository
                .GetAccountingProperties((IDataContext)ds);
            // Copies the seven values into a new DTO that is returned instead of the repository
            // object.
            return new AccountingPropertiesDTO
            {
                ConvertDate = accountingProperties.ConvertDate,
                CurrentFiscalYear = accountingProperties.CurrentFiscalYear,
                LastFiscalMonth = accountingProperties.LastFiscalMonth,
                NumberPeriods = accountingProperties.NumberPeriods,
                LastRolloverDate = accountingProperties.LastRolloverDate,
                RolloverReversalDate = accountingProperties.RolloverReversalDate,
                ChangeCtr = accountingProperties.ChangeCtr
            };
        }

        public void UpdateAccountingProperties(DateTime convertDate, int lastFiscalMonth,
            int currentFiscalYear, DateTime? lastRolloverDate)
        {
            // The write runs inside a transaction on the company file's connection.
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                // This unit of work is writable, unlike the one used for reads.
                using (var uow = CompanyFile.GetNewUnitOfWork())
                {
                    AccountingPropertiesRepository.UpdateAccountingProperties(uow, convertDate, lastFiscalMonth,
                        currentFiscalYear, lastRolloverDate);
                }

                // Reached only if the repository update did not throw, so a failed write never
                // completes the scope.
                scope.Complete();
            }
        }

        #endregion
    }
}
