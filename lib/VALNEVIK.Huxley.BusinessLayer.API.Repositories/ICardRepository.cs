/*
 * Declares the repository of cards, with factories for customers, suppliers, employees, personal
 * cards and their parts, image handling, lookup by identifier, and reference checks against
 * accounts, sales persons and bank feed rules.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICardRepository : IRepository<ISAPICard>
    {
        bool CardIsType(IDataSession ds, int cardId, CardType cardType);

        ICustomer GetNewCustomer();

        ISupplier GetNewSupplier();

        IEmployee GetNewEmployee();

        IPersonal GetNewPersonal();

        IAddress GetNewAddress();

        ICardCustomFieldValue GetNewCardCustomFieldValue();

        IEmployeePayAllocation GetNewEmployeePayAllocation();

        /// <summary>
        /// Pairs with GetCardImage, SetCardImage and RemoveCardImage, which work on a card's stored
        /// image within a unit of work.
        /// </summary>
        ICardImage GetNewCardImage(int cardId);

        ICardImage GetCardImage(IUnitOfWork uow, int cardId);

        void SetCardImage(IUnitOfWork uow, ISAPICardImage image);

        void RemoveCardImage(IUnitOfWork uow, int cardId);

        int? GetCardIdByIdentifier(IDataSession ds, string identifier);

        bool HasCardsWithLinkedAccount(IUnitOfWork uow, int accountId);

        void RemoveSalesPersonIdReferences(IUnitOfWork uow, int salesPersonId);

        bool IsCardReferencedByBankFeedRules(IUnitOfWork uow, int cardId);

        /// <summary>
        /// Acts on a batch of supplier ids together with the start date of a financial year.
        /// </summary>
        void SetAllTransactionAsTaxablePaymentsReporting(IUnitOfWork uow, int[] supplierIds, DateTime startOfFinancialYear);
    }
}
