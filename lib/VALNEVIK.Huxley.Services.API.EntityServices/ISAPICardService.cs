/*
 * Declares card queries and upkeep in a data session. It returns typed lists of customers,
 * employees and suppliers. It finds cards by the id of a linked record, by name or by employee
 * date. It removes such references from all cards and combines pairs of cards.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPICardService : IIntCardService, ISAPIBusinessObjectService<ICard>
    {
        IEnumerable<ICustomer> GetAllCustomers(IDataSession ds);

        IEnumerable<ICustomer> GetAllCustomersBySellingDetailsPrintedForm(IDataSession ds, string formName);

        IEnumerable<IEmployee> GetAllEmployees(IDataSession ds);

        IEnumerable<ISupplier> GetAllSuppliers(IDataSession ds);

        IEnumerable<ICard> GetAllForeignCurrencyCards(IDataSession ds);

        void SetCardImage(IDataSession ds, ICardImage image);

        /// <summary>
        /// Each of these lookups takes a single linked id and returns a sequence of ISAPICard, so
        /// several cards may match.
        /// </summary>
        IEnumerable<ISAPICard> GetCardBySalesPersonId(IDataSession dataSession, int salesPersonId);

        IEnumerable<ISAPICard> GetCardByCommentId(IDataSession dataSession, int commentId);

        IEnumerable<ISAPICard> GetCardByPaymentMethodId(IDataSession dataSession, int paymentMethodId);

        IEnumerable<ISAPICard> GetCardByShippingMethodId(IDataSession dataSession, int shippingMethodId);

        IEnumerable<ISAPICard> GetCardByCustomListValueId(IDataSession dataSession, int valueId);

        IEnumerable<ISAPICard> GetCardByTaxCodeId(IDataSession dataSession, int taxCodeId);

        /// <summary>
        /// Name lookups take the name as firstName and companyOrLastName. The next overload also
        /// takes a CardType.
        /// </summary>
        IEnumerable<ISAPICard> GetCardsByName(IDataSession dataSession, string firstName, string companyOrLastName);

        IEnumerable<ISAPICard> GetCardsByNameAndType(IDataSession session, string firstName, string companyOrLastName, CardType cardType);

        bool HasCardsLinkedToAccount(IDataSession dataSession, int accountId);

        IEnumerable<ISAPICard> GetCardByAccountId(IDataSession dataSession, int accountId);

        IEnumerable<ISAPICard> GetCardByEmployeeStartDate(IDataSession dataSession, DateTime startDate);

        IEnumerable<ISAPICard> GetCardByEmployeeTerminationDate(IDataSession dataSession, DateTime terminationDate);

        /// <summary>
        /// These take only the linked id and return void, so the caller passes in no list of cards.
        /// </summary>
        void RemoveReferenceToCommentIdForAllCards(IDataSession dataSession, int commentId);

        void RemoveReferenceToShippingMethodIdForAllCards(IDataSession dataSession, int shippingMethodId);

        void RemoveReferenceToCustomListValueIdForAllCards(IDataSession dataSession, int valueId);

        /// <summary>
        /// Both cards are passed together as one ICardPair.
        /// </summary>
        void CombineCards(IDataSession ds, ICardPair cardPair);

        /// <summary>
        /// Takes an array of supplier ids, so one call covers many suppliers.
        /// </summary>
        void SetAllTransactionAsTaxablePaymentsReporting(IDataSession dataSession, int[] supplierIds);
    }
}
