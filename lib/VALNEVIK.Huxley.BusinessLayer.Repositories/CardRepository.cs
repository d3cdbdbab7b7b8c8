using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CardRepository : RepositoryBase<Card, ISAPICard>, ICardRepository
    {
        /// <summary>
        /// The card; an employee's card with its payroll details.
        /// </summary>
        public override ISAPICard GetItemById(IUnitOfWork uow, int id)
        {
            var card = (Card)base.GetItemById(uow, id);
            if (card != null && card.Type == CardType.Employee)
            {
                card.EmployeePayrollDetails = ((HuxleyDataContext)uow).GetTable<EmployeePayrollDetails>().Where(d => d.EmployeeId == id).ToList();
            }

            return card;
        }

        /// <summary>
        /// Saves the card with its details (selling, buying, payment and refund details, the supplier's payment
        /// details and bank account) and its lists (addresses, custom field values, pay allocations): the service
        /// attaches the changed card, so the context tracks these read-with-it parts unchanged and marking the card
        /// alone changed would lose their changes; a list's stored entries the card no longer holds are deleted.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPICard item)
        {
            base.Update(uow, item);
            var context = (HuxleyDataContext)uow;
            var entry = context.Entry((Card)item);
            SaveDetails(entry);
            if (entry.State != EntityState.Modified)
            {
                return;
            }
            foreach (var list in entry.Collections.Where(c => c.Metadata.IsEagerLoaded))
            {
                var held = list.CurrentValue.Cast<EntityBase>().ToList();
                var kept = held.Select(l => l.RecordID).ToList();
                var stored = ((IQueryable<EntityBase>)list.Query()).AsNoTracking().AsEnumerable();
                context.RemoveRange(stored.Where(l => !kept.Contains(l.RecordID)).ToList());
                SaveLines(uow, held);
                held.ForEach(l => SaveDetails(context.Entry(l)));
            }
        }

        /// <summary>
        /// Whether a card with this id exists and is of this type.
        /// </summary>
        public bool CardIsType(IDataSession ds, int cardId, CardType cardType)
        {
            return Table(ds).Any(c => c.RecordID == cardId && c.Type == cardType);
        }

        public ICustomer GetNewCustomer()
        {
            return NewCard(CardType.Customer);
        }

        public ISupplier GetNewSupplier()
        {
            return NewCard(CardType.Supplier);
        }

        public IEmployee GetNewEmployee()
        {
            var card = NewCard(CardType.Employee);
            card.IsIndividual = true;
            return card;
        }

        public IPersonal GetNewPersonal()
        {
            return NewCard(CardType.Personal);
        }

        private static Card NewCard(CardType type)
        {
            var card = new Card { Type = type };
            card.SetUpDetails();
            return card;
        }

        public IAddress GetNewAddress()
        {
            return new Address();
        }

        public ICardCustomFieldValue GetNewCardCustomFieldValue()
        {
            return new CardCustomFieldValue();
        }

        public IEmployeePayAllocation GetNewEmployeePayAllocation()
        {
            return new EmployeePayAllocation();
        }

        public ICardImage GetNewCardImage(int cardId)
        {
            return new CardImage { CardId = cardId };
        }

        public ICardImage GetCardImage(IUnitOfWork uow, int cardId)
        {
            return Images(uow).FirstOrDefault(i => i.CardId == cardId);
        }

        /// <summary>
        /// The card's image becomes this one (a card has one image).
        /// </summary>
        public void SetCardImage(IUnitOfWork uow, ISAPICardImage image)
        {
            var stored = Images(uow).FirstOrDefault(i => i.CardId == image.CardId);
            if (stored == null)
            {
                Images(uow).InsertOnSubmit(new CardImage { CardId = image.CardId, ImageBinary = image.Image });
            }
            else
            {
                stored.ImageBinary = image.Image;
            }
        }

        public void RemoveCardImage(IUnitOfWork uow, int cardId)
        {
            foreach (var image in Images(uow).Where(i => i.CardId == cardId).ToList())
            {
                Images(uow).DeleteOnSubmit(image);
            }
        }

        /// <summary>
        /// The id of the card with this identifier (in any letter case), or null.
        /// </summary>
        public int? GetCardIdByIdentifier(IDataSession ds, string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return null;
            }
            var upper = identifier.ToUpperInvariant();
            return Table(ds).Where(c => c.Identifier != null && c.Identifier.ToUpper() == upper)
                .Select(c => (int?)c.RecordID).FirstOrDefault();
        }

        /// <summary>
        /// Whether a card's sales or purchases go to this account.
        /// </summary>
        public bool HasCardsWithLinkedAccount(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Any(c => (c.SellingDetails != null && c.SellingDetails.IncomeAccountId == accountId)
                                       || (c.BuyingDetails != null && c.BuyingDetails.ExpenseAccountId == accountId));
        }

        /// <summary>
        /// No customer keeps this employee as its salesperson (saved with the unit of work).
        /// </summary>
        public void RemoveSalesPersonIdReferences(IUnitOfWork uow, int salesPersonId)
        {
            foreach (var card in Table(uow).Where(c => c.SellingDetails != null && c.SellingDetails.SalesPersonId == salesPersonId).ToList())
            {
                card.SellingDetails.SalesPersonId = null;
            }
        }

        /// <summary>
        /// The bank feed rules are kept by the online bank feeds service (stubs/VALNEVIK.Huxley.API.Services.BankFeeds),
        /// not in the company file, so no rule here refers to a card.
        /// </summary>
        public bool IsCardReferencedByBankFeedRules(IUnitOfWork uow, int cardId)
        {
            return false;
        }

        /// <summary>
        /// The suppliers report their payments as taxable payments, and so do their purchases dated from the
        /// start of the financial year.
        /// </summary>
        public void SetAllTransactionAsTaxablePaymentsReporting(IUnitOfWork uow, int[] supplierIds, DateTime startOfFinancialYear)
        {
            var ids = supplierIds.ToList();
            foreach (var card in Table(uow).Where(c => ids.Contains(c.RecordID) && c.Type == CardType.Supplier).ToList())
            {
                card.BuyingDetails.TaxablePaymentsReporting = true;
            }
            var purchases = ((HuxleyDataContext)uow).GetTable<PurchaseEvent>();
            foreach (var purchase in purchases.Where(p => p.CardId.HasValue && ids.Contains(p.CardId.Value)).AsEnumerable()
                         .Where(p => p.DateOccurred >= startOfFinancialYear).ToList())
            {
                purchase.TaxablePaymentsReporting = true;
            }
        }

        private static Table<CardImage> Images(IDataSession ds)
        {
            return ((HuxleyDataContext)ds).GetTable<CardImage>();
        }
    }
}
