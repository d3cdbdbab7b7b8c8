using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Tax codes, the accounts their tax goes to, and where they are used. A record that uses a tax code names it
    /// in a TaxCodeId (or FreightTaxCodeId) column: transaction lines and components, and the buying and selling
    /// details of cards.
    /// </summary>
    public class TaxCodeRepository : RepositoryBase<TaxCode, ISAPITaxCode>, ITaxCodeRepository
    {
        private static readonly string[] TaxCodeColumns = { "TaxCodeId", "FreightTaxCodeId" };

        /// <summary>
        /// The first tax code of the file (the one a new file is made with first).
        /// </summary>
        public ISAPITaxCode GetDefaultTaxCode(IUnitOfWork uow)
        {
            return WithChildren(Table(uow)).OrderBy(t => t.RecordID).FirstOrDefault();
        }

        /// <summary>
        /// The tax code; a consolidated code with its child codes.
        /// </summary>
        public override ISAPITaxCode GetItemById(IUnitOfWork uow, int id)
        {
            return WithChildren(Table(uow)).FirstOrDefault(t => t.RecordID == id);
        }

        /// <summary>The tax codes; a consolidated code with its child codes.</summary>
        public override IQueryable<ISAPITaxCode> GetAllItemsE(IUnitOfWork uow)
        {
            return WithChildren(Table(uow));
        }

        public TaxCodeType GetTaxCodeTypeByTaxCodeId(IUnitOfWork uow, int taxCodeId)
        {
            return (TaxCodeType)Table(uow).Where(t => t.RecordID == taxCodeId).Select(t => t.TaxCodeType).First();
        }

        public IEnumerable<ITaxCode> GetTaxCodesByCard(IUnitOfWork uow, int cardId)
        {
            var context = (HuxleyDataContext)uow;
            var ids = context.Model.GetEntityTypes()
                .Where(e => e.FindProperty("CardId") != null)
                .SelectMany(e => TaxCodeColumns.Where(c => e.FindProperty(c) != null)
                    .SelectMany(c => ReadIds(context, e.ClrType, "CardId", cardId, c)))
                .Distinct()
                .ToList();
            return WithChildren(Table(uow)).Where(t => ids.Contains(t.RecordID)).ToList();
        }

        public IEnumerable<ITaxCode> GetItemsById(IUnitOfWork uow, IEnumerable<int> taxCodeIds)
        {
            return GetTaxCodesByIds(uow, taxCodeIds.ToArray()).ToList();
        }

        public IEnumerable<ITaxCode> GetTaxCodesByIds(IUnitOfWork uow, int[] taxCodeIds)
        {
            return WithChildren(Table(uow)).Where(t => taxCodeIds.Contains(t.RecordID));
        }

        public bool HasTaxCodeCollectedAccountsReferencedByAccountId(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Any(t => t.CollectedAccountId == accountId);
        }

        public bool HasTaxCodePaidAccountsReferencedByAccountId(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Any(t => t.PaidAccountId == accountId);
        }

        public IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByAccount(IUnitOfWork uow, int accountId)
        {
            return CollectedAccounts(Table(uow).Where(t => t.CollectedAccountId == accountId));
        }

        public IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByTaxCode(IUnitOfWork uow, int taxCodeId)
        {
            return CollectedAccounts(Table(uow).Where(t => t.RecordID == taxCodeId));
        }

        public IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByAccount(IUnitOfWork uow, int accountId)
        {
            return PaidAccounts(Table(uow).Where(t => t.PaidAccountId == accountId));
        }

        public IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByTaxCode(IUnitOfWork uow, int taxCodeId)
        {
            return PaidAccounts(Table(uow).Where(t => t.RecordID == taxCodeId));
        }

        /// <summary>
        /// Only a code whose paid tax is paid (rather than collected only, or not at all) has a paid account.
        /// </summary>
        public bool IsTaxPaidAccountAllowed(TransactionType payedBehaviour)
        {
            return payedBehaviour == TransactionType.Payed;
        }

        public bool IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction(IUnitOfWork uow, int taxCodeId)
        {
            var consolidatedIds = ((HuxleyDataContext)uow).GetTable<ConsolidatedTaxCode>()
                .Where(c => c.ChildTaxCodeId == taxCodeId)
                .Select(c => c.ConsolidatedTaxCodeId)
                .ToList();
            return consolidatedIds.Any(id => IsTaxCodeUsedOnTransaction(uow, id));
        }

        /// <summary>
        /// Whether a transaction line or component names the tax code.
        /// </summary>
        public bool IsTaxCodeUsedOnTransaction(IUnitOfWork uow, int taxCodeId)
        {
            var context = (HuxleyDataContext)uow;
            return context.Model.GetEntityTypes()
                .Where(e => e.ClrType.Name.EndsWith("Line", StringComparison.Ordinal) || e.ClrType.Name.EndsWith("Component", StringComparison.Ordinal))
                .Any(e => e.FindProperty("TaxCodeId") != null && ReadIds(context, e.ClrType, "TaxCodeId", taxCodeId, "TaxCodeId").Any());
        }

        public IEnumerable<ISAPITaxCode> GetAllItems(IUnitOfWork uow, bool attachToContext)
        {
            return WithChildren(attachToContext ? Table(uow) : Table(uow).AsNoTracking()).ToList();
        }

        private static IQueryable<TaxCode> WithChildren(IQueryable<TaxCode> taxCodes)
        {
            return taxCodes.Include(t => t.ConsolidatedChildren).ThenInclude(c => c.Child).Include(t => t.ConsolidatedTaxCode);
        }

        /// <summary>
        /// The codes' collected account links: a code's link is its CollectedAccountId (the link rows of a file,
        /// where it has them, set the same column).
        /// </summary>
        private static IEnumerable<ISAPITaxCodeCollectedAccount> CollectedAccounts(IQueryable<TaxCode> taxCodes)
        {
            return taxCodes.Where(t => t.CollectedAccountId != null).ToList()
                .Select(t => new TaxCodeCollectedAccount { TaxCodeId = t.RecordID, AccountRecordId = t.CollectedAccountId.Value }).ToList();
        }

        /// <summary>The codes' paid account links: a code's link is its PaidAccountId.</summary>
        private static IEnumerable<ISAPITaxCodePaidAccount> PaidAccounts(IQueryable<TaxCode> taxCodes)
        {
            return taxCodes.Where(t => t.PaidAccountId != null).ToList()
                .Select(t => new TaxCodePaidAccount { TaxCodeId = t.RecordID, AccountRecordId = t.PaidAccountId.Value }).ToList();
        }

        /// <summary>
        /// The values of one int column of the rows of an entity whose other int column has the value given.
        /// </summary>
        private static IEnumerable<int> ReadIds(HuxleyDataContext context, Type entityType, string whereColumn, int value, string selectColumn)
        {
            var set = (IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes)
                .MakeGenericMethod(entityType).Invoke(context, null);
            return set
                .Where(e => EF.Property<int?>(e, whereColumn) == value)
                .Select(e => EF.Property<int?>(e, selectColumn))
                .ToList()
                .Where(id => id.HasValue)
                .Select(id => id.Value);
        }
    }
}
