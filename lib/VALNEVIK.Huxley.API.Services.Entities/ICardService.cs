/*
 * Service contract for cards covering four card kinds: customer, employee, personal and supplier.
 * Each kind has a factory, a listing and a copy method that takes a general ICard. The contract
 * also covers identifier and name lookups, advanced search, card images, custom field values and
 * taxable payments reporting.
 */
using VALNEVIK.Huxley.API.ValueObjects;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface ICardService : IBusinessObjectService<ICard>
    {
        bool CardIsType(int cardId, CardType cardType);

        ICustomer GetNewCustomer();

        IEmployee GetNewEmployee();

        IPersonal GetNewPersonal();

        ISupplier GetNewSupplier();

        IEnumerable<ICustomer> GetAllCustomers();

        IEnumerable<ICustomer> GetAllCustomersBySellingDetailsPrintedForm(string formName);

        IEnumerable<IEmployee> GetAllEmployees();

        IEnumerable<IPersonal> GetAllPersonals();

        IEnumerable<ISupplier> GetAllSuppliers();

        /// <summary>
        /// The long overload adds a CardType filter and three custom list ids. The short one has
        /// neither, and every nullable parameter can be passed as null.
        /// </summary>
        IEnumerable<ICard> GetCardByAdvancedSearch(CardType cardType, DateTime? lastContactBefore, DateTime? recontactOnOrBefore, string identifiers, string postcodeFrom, string postcodeTo, int? customlist1, int? customlist2, int? customlist3);

        IEnumerable<ICard> GetCardByAdvancedSearch(DateTime? lastContactBefore, DateTime? recontactOnOrBefore, string identifiers, string postcodeFrom, string postcodeTo);

        ICard GetCardByIdentifier(string identifier);

        IEnumerable<ICard> GetAllForeignCurrencyCards();

        IAddress GetNewAddress();

        ICardCustomFieldValue GetNewCardCustomFieldValue();

        IEmployeePayAllocation GetNewEmployeePayAllocation();

        ICardImage GetNewCardImage(int cardId);

        ICardImage GetCardImage(int cardId);

        void SetCardImage(ICardImage image);

        void RemoveCardImage(ICardImage image);

        ICustomer CopyToCustomer(ICard card);

        IEmployee CopyToEmployee(ICard card);

        IPersonal CopyToPersonal(ICard card);

        ISupplier CopyToSupplier(ICard card);

        IEnumerable<IIntCard> GetCardByTaxCodeId(int taxCodeId);

        /// <summary>
        /// Returns int?, so callers must handle null as well as an id.
        /// </summary>
        int? GetCardIdByIdentifier(string identifier);

        IEnumerable<IIntCard> GetCardsByName(string firstName, string companyOrLastName);

        IEnumerable<IIntCard> GetCardsByNameAndType(string firstName, string companyOrLastName, CardType cardType);


        string GetCardFullName(ICard card);

        void SetAllTransactionAsTaxablePaymentsReporting(int[] supplierIds);

        /// <summary>
        /// Both overloads return bool?, one taking a card id and one an ICard, so callers must
        /// handle null as well.
        /// </summary>
        bool? IsTaxablePaymentsReporting(int cardId);

        bool? IsTaxablePaymentsReporting(ICard card);
    }
}
