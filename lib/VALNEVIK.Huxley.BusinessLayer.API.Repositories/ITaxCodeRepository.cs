/*
 * Declares the tax code repository: lookups by id, card and account, the collected and paid
 * account links of tax codes, usage checks, and a default code. All members except
 * IsTaxPaidAccountAllowed take an IUnitOfWork; that one takes only a TransactionType.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ITaxCodeRepository : IRepository<ISAPITaxCode>
    {
        /// <summary>
        /// Takes any IEnumerable of ids, while GetTaxCodesByIds below takes an array; both return
        /// ITaxCode.
        /// </summary>
        IEnumerable<ITaxCode> GetItemsById(IUnitOfWork uow, IEnumerable<int> taxCodeIds);

        ISAPITaxCode GetDefaultTaxCode(IUnitOfWork uow);

        TaxCodeType GetTaxCodeTypeByTaxCodeId(IUnitOfWork uow, int taxCodeId);

        IEnumerable<ITaxCode> GetTaxCodesByCard(IUnitOfWork uow, int cardId);

        IEnumerable<ITaxCode> GetTaxCodesByIds(IUnitOfWork uow, int[] taxCodeIds);

        /// <summary>
        /// The two Has checks answer with a bool for an account id, while the ByAccount queries
        /// below return the matching link records.
        /// </summary>
        bool HasTaxCodeCollectedAccountsReferencedByAccountId(IUnitOfWork uow, int accountId);

        bool HasTaxCodePaidAccountsReferencedByAccountId(IUnitOfWork uow, int accountId);

        IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByAccount(IUnitOfWork uow, int accountId);

        IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByTaxCode(IUnitOfWork uow, int taxCodeId);

        IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByAccount(IUnitOfWork uow, int accountId);

        IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByTaxCode(IUnitOfWork uow, int taxCodeId);

        /// <summary>
        /// Takes no session, so its answer depends only on the TransactionType passed.
        /// </summary>
        bool IsTaxPaidAccountAllowed(TransactionType payedBehaviour);

        bool IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction(IUnitOfWork uow, int taxCodeId);

        bool IsTaxCodeUsedOnTransaction(IUnitOfWork uow, int taxCodeId);

        /// <summary>
        /// An overload of the item listing with an extra attachToContext flag.
        /// </summary>
        IEnumerable<ISAPITaxCode> GetAllItems(IUnitOfWork uow, bool attachToContext);
    }
}
