/*
 * Provides the card service for customers, suppliers, employees and personal cards on one company
 * file. Public entry points open their own unit of work or summary session, and most of them call
 * Authorize. They then delegate to overloads that take an IDataSession, build a CardQuery from
 * criteria and run it through the repository cast to ICardRepository. Delete validation and
 * pre-delete cleanup consult many other services created from CompanyFile.Application. Updates of
 * supplier and employee cards are bracketed by OnUpdateItem, which stores a snapshot in
 * _preSavedCardCopy, and ProcessAuditHistory, which compares banking details against it and
 * records audit history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.CloudQueue;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.AuditHistory;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.Card;
using VALNEVIK.Huxley.BusinessLayer.Utilities.AuditHistory;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Queries.Card;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Every card-specific repository call in this class casts Repository to ICardRepository.
    /// Collaborating services are created from CompanyFile.Application, mostly per call, and three
    /// of them are cached in lazily filled fields.
    /// </summary>
    [RegisterProfiledType(typeof (ICardService))]
    [EndpointContract(typeof (IIntCardService))]
    public class CardService : BusinessObjectService<ICard, ISAPICard>, ISAPICardService, IAuditableService
    {
        /// <summary>
        /// Built by the constructor and replaceable through InjectAuditHistoryNotifier.
        /// ProcessAuditHistory caches each stored audit detail here and then asks it to send one
        /// notification.
        /// </summary>
        private IAuditHistoryNotifier _auditHistoryNotifier;
        /// <summary>
        /// Set by OnUpdateItem and read then cleared by ProcessAuditHistory. Because it is a single
        /// instance field, each snapshot pairs with the next ProcessAuditHistory call made on this
        /// same service instance.
        /// </summary>
        private ICard _preSavedCardCopy;
        /// <summary>
        /// Backing field for the CardRegisterService property, which creates the service on first
        /// use and reuses it afterwards.
        /// </summary>
        private ISAPICardRegisterService _cardRegisterService;
        /// <summary>
        /// Backing field for the ContactLogService property, which fills it on first use.
        /// </summary>
        private ISAPIContactLogService _contactLogService;
        /// <summary>
        /// Backing field for the CardBalanceForeignService property, which CombineCards uses to
        /// move foreign currency balances.
        /// </summary>
        private ISAPICardBalanceForeignService _cardBalanceForeignService;

        /// <summary>
        /// The default notifier is given the audit notification queue service of the same company
        /// file, with null for its last two arguments.
        /// </summary>
        public CardService(ICompanyFile cf)
            : base(cf)
        {
            _auditHistoryNotifier = new AuditHistoryNotifier(CompanyFile,
                CompanyFile.Application.CreateService<IAuditNotificationQueueService>(CompanyFile), null, null);
        }

        /// <summary>
        /// Replaces the notifier that ProcessAuditHistory uses. It only affects audit processing
        /// that runs after the call.
        /// </summary>
        public void InjectAuditHistoryNotifier(IAuditHistoryNotifier auditHistoryNotifier)
        {
            _auditHistoryNotifier = auditHistoryNotifier;
        }

        #region ISAPICardService Members

        /// <summary>
        /// Unlike most public entry points here, this one does not call Authorize. It answers from
        /// a summary data session through the repository.
        /// </summary>
        public bool CardIsType(int cardId, CardType cardType)
        {
            using (var _ = CompanyFile.GetSummaryDataSession(true))
                return ((ICardRepository) Repository).CardIsType(_, cardId, cardType);
        }

		/// <summary>
		/// Calls Authorize, gets a blank customer from the repository, then copies the company's
		/// default customer credit terms onto it. The preferences object must be castable to
		/// IIntCompanyPreferences.
		/// </summary>
		public ICustomer GetNewCustomer()
		{
			Authorize();

			var card = ((ICardRepository) Repository).GetNewCustomer();
			var companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);
			var customerCreditTerms = ((IIntCompanyPreferences)companyPreferencesService.GetPreferences()).CustomerCreditTerms;
			// Five credit-term values are copied one by one, so a customer created here starts
			// with the company's payment type, late charge, early discount and both day counts.
			card.SellingDetails.CreditTerms.PaymentType = customerCreditTerms.PaymentType;
			card.SellingDetails.CreditTerms.ChargeForLatePayment = customerCreditTerms.ChargeForLatePayment;
			card.SellingDetails.CreditTerms.DiscountForEarlyPayment = customerCreditTerms.DiscountForEarlyPayment;
			card.SellingDetails.CreditTerms.NumberOfDaysForBalanceDue = customerCreditTerms.NumberOfDaysForBalanceDue;
			card.SellingDetails.CreditTerms.NumberOfDaysForDiscount = customerCreditTerms.NumberOfDaysForDiscount;

			return card;
		}

        /// <summary>
        /// Employees get no preference defaults, only the repository's blank employee.
        /// </summary>
        public IEmployee GetNewEmployee()
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewEmployee();
        }

        /// <summary>
        /// Personal cards, like employees, are returned exactly as the repository creates them.
        /// </summary>
        public IPersonal GetNewPersonal()
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewPersonal();
        }

		/// <summary>
		/// Mirrors GetNewCustomer but reads SupplierCreditTerms and writes them into BuyingDetails
		/// rather than SellingDetails.
		/// </summary>
		public ISupplier GetNewSupplier()
		{
			Authorize();

			var card = ((ICardRepository) Repository).GetNewSupplier();
			var companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);
			var supplierCreditTerms = ((IIntCompanyPreferences)companyPreferencesService.GetPreferences()).SupplierCreditTerms;
			card.BuyingDetails.CreditTerms.PaymentType = supplierCreditTerms.PaymentType;
			card.BuyingDetails.CreditTerms.ChargeForLatePayment = supplierCreditTerms.ChargeForLatePayment;
			card.BuyingDetails.CreditTerms.DiscountForEarlyPayment = supplierCreditTerms.DiscountForEarlyPayment;
			card.BuyingDetails.CreditTerms.NumberOfDaysForBalanceDue = supplierCreditTerms.NumberOfDaysForBalanceDue;
			card.BuyingDetails.CreditTerms.NumberOfDaysForDiscount = supplierCreditTerms.NumberOfDaysForDiscount;

			return card;
		}

        /// <summary>
        /// The session-taking overload returns a deferred Cast sequence, so ToList runs the query
        /// while the unit of work is still open, before the using block disposes it.
        /// </summary>
        public IEnumerable<ICustomer> GetAllCustomers()
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllCustomers(_).ToList();
        }

        /// <summary>
        /// A null or empty formName returns every customer, because the overload adds the
        /// printed-form criterion only for a non-empty name.
        /// </summary>
        public IEnumerable<ICustomer> GetAllCustomersBySellingDetailsPrintedForm(string formName)
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllCustomersBySellingDetailsPrintedForm(_, formName).ToList();
        }

        /// <summary>
        /// The list is materialised inside the using block for the same reason as GetAllCustomers.
        /// </summary>
        public IEnumerable<IEmployee> GetAllEmployees()
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllEmployees(_).ToList();
        }

        /// <summary>
        /// GetAllPersonals(IDataSession) is private, so this is the only public way to list
        /// personal cards.
        /// </summary>
        public IEnumerable<IPersonal> GetAllPersonals()
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllPersonals(_).ToList();
        }

        /// <summary>
        /// Returns all supplier cards as a list built while the unit of work is open.
        /// </summary>
        public IEnumerable<ISupplier> GetAllSuppliers()
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllSuppliers(_).ToList();
        }

        /// <summary>
        /// The private overload already returns a List, so disposing the unit of work after it
        /// returns leaves the result usable.
        /// </summary>
        public IEnumerable<ICard> GetCardByAdvancedSearch(CardType cardType, DateTime? lastContactBefore,
            DateTime? recontactOnOrBefore, string identifiers, string postcodeFrom, string postcodeTo, int? customlist1,
            int? customlist2, int? customlist3)
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetCardByAdvancedSearch(_, cardType, lastContactBefore, recontactOnOrBefore, identifiers,
                    postcodeFrom, postcodeTo, customlist1, customlist2, customlist3);
        }

        /// <summary>
        /// Passes CardType.None and no custom-list ids. The private overload adds a type criterion
        /// only when cardType compares greater than zero, so this form can return cards of any type
        /// that match.
        /// </summary>
        public IEnumerable<ICard> GetCardByAdvancedSearch(DateTime? lastContactBefore,
            DateTime? recontactOnOrBefore, string identifiers, string postcodeFrom, string postcodeTo)
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetCardByAdvancedSearch(_, CardType.None, lastContactBefore,
                    recontactOnOrBefore, identifiers,
                    postcodeFrom, postcodeTo, null, null, null);
        }

        /// <summary>
        /// Builds one CardQuery from whichever filters are supplied and skips every null or empty
        /// argument. Authorize is called again here, on top of the call in the public wrappers.
        /// </summary>
        private IEnumerable<ICard> GetCardByAdvancedSearch(IDataSession ds, CardType cardType, DateTime? lastContactBefore,
            DateTime? recontactOnOrBefore, string identifiers, string postcodeFrom, string postcodeTo, int? customlist1,
            int? customlist2, int? customlist3)
        {
            Authorize();
            var query = new CardQuery();
            // The type criterion is added only for values greater than zero.
            if (cardType > 0)
                query.Add(new CardTypeCriterion(cardType));
            // The date filters are added only when the nullable has a value, so passing null means
            // no constraint on that date.
            if (lastContactBefore.HasValue)
                query.Add(new LastContactDateCriterion(lastContactBefore));
            if (recontactOnOrBefore.HasValue)
                query.Add(new NextContactDateCriterion(recontactOnOrBefore));
            if (!string.IsNullOrEmpty(identifiers))
            {
                // Each distinct character of identifiers is treated as a tag name. For example,
                // "ABA" yields the names "A" and "B". All tags are loaded and filtered in memory,
                // and a TagCriterion is added for the id of every tag whose name matches.
                // Characters that match no tag add nothing.
                IEnumerable<string> tagNames = identifiers.ToCharArray().Distinct().Select(x => x.ToString());
                ((ISAPITagService) CompanyFile.Application.CreateService<ITagService>(CompanyFile))
                    .GetAllItems(ds)
                    .Where(x => tagNames.Contains(x.Name))
                    .Select(x => x.Id)
                    .ToList()
                    .ForEach(x => query.Add(new TagCriterion(x)));
            }
            // Each supplied custom-list value adds its own CustomListCriterion, so from zero to
            // three such criteria may be present.
            if (customlist1.HasValue)
                query.Add(new CustomListCriterion(customlist1));
            if (customlist2.HasValue)
                query.Add(new CustomListCriterion(customlist2));
            if (customlist3.HasValue)
                query.Add(new CustomListCriterion(customlist3));
            // The two postcode bounds are independent, so either one may be given without the
            // other.
            if (!string.IsNullOrEmpty(postcodeTo))
                query.Add(new PostCodeToCriterion(postcodeTo));
            if (!string.IsNullOrEmpty(postcodeFrom))
                query.Add(new PostCodeFromCriterion(postcodeFrom));
            // The repository items are cast to ICard and materialised, so the caller gets a
            // finished list.
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) ds, query).Cast<ICard>().ToList();
        }

        /// <summary>
        /// Calls Authorize, then delegates to the private lookup inside a unit of work. It returns
        /// null when no card has exactly that identifier.
        /// </summary>
        public ICard GetCardByIdentifier(string identifier)
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetCardByIdentifier(_, identifier);
        }

        /// <summary>
        /// Calls Authorize and lists all cards matching ForeignCurrencyCriterion while the unit of
        /// work is open.
        /// </summary>
        public IEnumerable<ICard> GetAllForeignCurrencyCards()
        {
            Authorize();
            using (var _ = CompanyFile.GetNewUnitOfWork(true))
                return GetAllForeignCurrencyCards(_).ToList();
        }

        /// <summary>
        /// The four factory methods that follow call Authorize and return a new object from the
        /// repository without touching storage.
        /// </summary>
        public IAddress GetNewAddress()
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewAddress();
        }

        public ICardCustomFieldValue GetNewCardCustomFieldValue()
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewCardCustomFieldValue();
        }

        public IEmployeePayAllocation GetNewEmployeePayAllocation()
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewEmployeePayAllocation();
        }

        /// <summary>
        /// Creates a new image object tied to cardId. SetCardImage later checks that the card
        /// exists.
        /// </summary>
        public ICardImage GetNewCardImage(int cardId)
        {
            Authorize();
            return ((ICardRepository) Repository).GetNewCardImage(cardId);
        }

        /// <summary>
        /// Opens a unit of work with true, which is the same flag the read-only listing methods
        /// use, and returns the repository's image for the card.
        /// </summary>
        public ICardImage GetCardImage(int cardId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
                return GetCardImage(ds, cardId);
        }

        /// <summary>
        /// Opens a unit of work with false. The inner overload submits the change itself before the
        /// using block disposes it.
        /// </summary>
        public void SetCardImage(ICardImage image)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
                SetCardImage(ds, image);
        }

        /// <summary>
        /// Opens a unit of work with false, like SetCardImage, and the inner overload submits the
        /// removal.
        /// </summary>
        public void RemoveCardImage(ICardImage image)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
                RemoveCardImage(ds, image);
        }

        /// <summary>
        /// The caller owns the session here. The returned sequence is a deferred Cast, so it must
        /// be enumerated before that session is disposed.
        /// </summary>
        public IEnumerable<ICustomer> GetAllCustomers(IDataSession ds)
        {
            var query = new CardQuery();
            query.Add(new CardTypeCriterion(CardType.Customer));
            return FindCustomers((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// The customer-type criterion is always present, and the printed-form criterion narrows it
        /// only for a non-empty formName.
        /// </summary>
        public IEnumerable<ICustomer> GetAllCustomersBySellingDetailsPrintedForm(IDataSession ds, string formName)
        {
            var query = new CardQuery();
            query.Add(new CardTypeCriterion(CardType.Customer));
            if (!string.IsNullOrEmpty(formName))
                query.Add(new CustomerSellingDetailsPrintedFormCriterion(formName));
            return FindCustomers((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// Returns a deferred sequence of IEmployee built by FindEmployees. The caller must
        /// enumerate it while ds is open.
        /// </summary>
        public IEnumerable<IEmployee> GetAllEmployees(IDataSession ds)
        {
            var query = new CardQuery();
            query.Add(new CardTypeCriterion(CardType.Employee));
            return FindEmployees((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// This is the only overload that returns personal cards, and it is used by
        /// GetAllPersonals.
        /// </summary>
        private IEnumerable<IPersonal> GetAllPersonals(IDataSession ds)
        {
            var query = new CardQuery();
            query.Add(new CardTypeCriterion(CardType.Personal));
            return FindPersonals((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// Like the other type listings, this returns a deferred sequence bound to the caller's
        /// session.
        /// </summary>
        public IEnumerable<ISupplier> GetAllSuppliers(IDataSession ds)
        {
            var query = new CardQuery();
            query.Add(new CardTypeCriterion(CardType.Supplier));
            return FindSuppliers((IUnitOfWork) ds, query);
        }

        /// <summary>
        /// After the repository query runs, the results are filtered again in memory with
        /// string.Equals, which is an ordinal, case-sensitive comparison. SingleOrDefault returns
        /// null when nothing matches and throws InvalidOperationException if two cards have the
        /// identical identifier.
        /// </summary>
        private ICard GetCardByIdentifier(IDataSession ds, string identifier)
        {
            var query = new CardQuery();
            query.Add(new CardIdentifierCriterion(identifier));

            return
                ((ICardRepository) Repository).GetItems((IUnitOfWork) ds, query)
                    .ToList()
                    .Where(c => c.Identifier.Equals(identifier))
                    .SingleOrDefault();
        }

        /// <summary>
        /// Materialised with ToList, so the result outlives the query but not necessarily the
        /// loaded entities' session.
        /// </summary>
        public IEnumerable<ICard> GetAllForeignCurrencyCards(IDataSession ds)
        {
            var query = new CardQuery();
            query.Add(new ForeignCurrencyCriterion());
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) ds, query).ToList();
        }

        /// <summary>
        /// Thin wrapper over the repository. OnBeforeItemDelete uses it with the delete's own
        /// session.
        /// </summary>
        private ICardImage GetCardImage(IDataSession ds, int cardId)
        {
            return ((ICardRepository) Repository).GetCardImage((IUnitOfWork) ds, cardId);
        }

        /// <summary>
        /// Throws an application exception for a null image. It then collects every validation
        /// failure before throwing one HuxleyValidationException, so a caller may see a missing
        /// image, an oversize image and a missing card reported together.
        /// </summary>
        public void SetCardImage(IDataSession ds, ICardImage image)
        {
            if (image == null)
                throw new HuxleyApplicationException(ExceptionCodes.NullArgumentException);

            var validationResults = new List<IValidationResult>();

            if (image.Image == null)
            {
                validationResults.Add(
                    new ValidationResult
                    {
                        BusinessObject = image,
                        PropertyName = "Image",
                        Code = ValidationCodes.RequiredField
                    });
            }

            // Retrieve business rules from card entity
            var allRules = GetValidationRules(typeof (ICard));
            // Uses 200000 as the default limit unless the card validation rules contain
            // "CardImage_ImageMaxLength". In that case the rule's first parameter is converted to
            // int and used instead.
            var maxLength = 200000;
            // GetValidationRules(typeof(ICard)) goes through the interface rule path of the
            // validation service, shown in GetValidationRules below.
            var imageSizeRule = allRules.FirstOrDefault(l => l.RuleName == "CardImage_ImageMaxLength");

            if (imageSizeRule != null)
                maxLength = Convert.ToInt32(imageSizeRule.Parameters.First().Value);

            // The length is read from the concrete CardImage's ImageBinary. For example, with the
            // limit set to 50000, a 60000-byte image adds CardImageTooLargeToStore.
            if (((CardImage) image).ImageBinary.Length > maxLength)
            {
                validationResults.Add(
                    new ValidationResult
                    {
                        BusinessObject = image,
                        PropertyName = "Image",
                        Code = ValidationCodes.CardImageTooLargeToStore
                    });
            }

            // The existence check uses the caller's session, so a card inserted earlier in the
            // same unit of work can be found.
            if (GetItemById(ds, image.CardId) == null)
            {
                validationResults.Add(
                    new ValidationResult
                    {
                        BusinessObject = image,
                        PropertyName = "CardId",
                        Code = ValidationCodes.IntCardNotFound
                    });
            }

            // Nothing is written unless every check passed.
            if (validationResults.Count > 0)
                throw new HuxleyValidationException(validationResults);

            // The image is set and submitted at once on the caller's unit of work, which also
            // submits any other pending changes in it.
            var _ = (IUnitOfWork) ds;
            ((ICardRepository) Repository).SetCardImage(_, (ISAPICardImage) image);
            ((ISubmittableContext) _).SubmitChanges();
        }

        /// <summary>
        /// Unlike SetCardImage, this throws at the first failure and only checks that the card
        /// exists. The removal is done by CardId, so the image object only supplies that id.
        /// </summary>
        private void RemoveCardImage(IDataSession ds, ICardImage image)
        {
            if (image == null)
                throw new HuxleyApplicationException(ExceptionCodes.NullArgumentException);

            // ItemExists is checked against the caller's session before anything is removed.
            if (!ItemExists(ds, image.CardId))
            {
                throw new HuxleyValidationException(new ValidationResult
                {
                    BusinessObject = image,
                    PropertyName = "CardId",
                    Code = ValidationCodes.IntCardNotFound
                });
            }

            // Submits immediately, which also flushes anything else pending in ds.
            // OnBeforeItemDelete relies on this when it removes the image of a card being deleted.
            var _ = (IUnitOfWork) ds;
            ((ICardRepository) Repository).RemoveCardImage(_, image.CardId);
            ((ISubmittableContext) _).SubmitChanges();
        }

        /// <summary>
        /// Each item is cast to the subtype. The query must restrict to that card type, or a card
        /// that does not implement the interface throws InvalidCastException during enumeration.
        /// </summary>
        private IEnumerable<ICustomer> FindCustomers(IUnitOfWork ds,
            IExecutableQuery<ISAPICard> query)
        {
            return ((ICardRepository) Repository).GetItems(ds, query).Cast<ICustomer>();
        }

        /// <summary>
        /// Same pattern as FindCustomers. The deferred Cast means the cast errors and the query
        /// itself occur only when enumerated.
        /// </summary>
        private IEnumerable<IEmployee> FindEmployees(IUnitOfWork ds,
            IExecutableQuery<ISAPICard> query)
        {
            return ((ICardRepository) Repository).GetItems(ds, query).Cast<IEmployee>();
        }

        private IEnumerable<IPersonal> FindPersonals(IUnitOfWork ds,
            IExecutableQuery<ISAPICard> query)
        {
            return ((ICardRepository) Repository).GetItems(ds, query).Cast<IPersonal>();
        }

        private IEnumerable<ISupplier> FindSuppliers(IUnitOfWork ds,
            IExecutableQuery<ISAPICard> query)
        {
            return ((ICardRepository) Repository).GetItems(ds, query).Cast<ISupplier>();
        }

        /// <summary>
        /// Starts from GetNewCustomer, so it calls Authorize and gets the preference credit terms,
        /// then calls CopyFrom with the source. Type is set after CopyFrom so the result is a
        /// customer whatever was copied. Both objects are cast to the concrete Card class.
        /// </summary>
        public ICustomer CopyToCustomer(ICard card)
        {
            var newCard = (Card) GetNewCustomer();
            newCard.CopyFrom((Card) card);
            newCard.Type = CardType.Customer;
            return newCard;
        }

        /// <summary>
        /// Same pattern for employees. The new card comes from GetNewEmployee and has no preference
        /// defaults before CopyFrom.
        /// </summary>
        public IEmployee CopyToEmployee(ICard card)
        {
            var newCard = (Card) GetNewEmployee();
            newCard.CopyFrom((Card) card);
            newCard.Type = CardType.Employee;
            return newCard;
        }

        /// <summary>
        /// Same pattern for personal cards, with Type forced to Personal after copying.
        /// </summary>
        public IPersonal CopyToPersonal(ICard card)
        {
            var newCard = (Card) GetNewPersonal();
            newCard.CopyFrom((Card) card);
            newCard.Type = CardType.Personal;
            return newCard;
        }

        /// <summary>
        /// Starts from GetNewSupplier, so it carries the supplier preference credit terms before
        /// CopyFrom runs.
        /// </summary>
        public ISupplier CopyToSupplier(ICard card)
        {
            var newCard = (Card) GetNewSupplier();
            newCard.CopyFrom((Card) card);
            newCard.Type = CardType.Supplier;
            return newCard;
        }

        /// <summary>
        /// For the five card interfaces, the validation service's interface rules are returned.
        /// Every other type goes through the service cast to IValidator.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            if (t == typeof (ICustomer) || t == typeof (ISupplier) || t == typeof (IEmployee) || t == typeof (IPersonal) ||
                t == typeof (ICard))
                return (GetValidationService()).GetInterfaceValidationRules(t);
            return ((IValidator) GetValidationService()).GetValidationRules(t);
        }

        /// <summary>
        /// A new validation service is requested from the application on every call. Nothing is
        /// cached.
        /// </summary>
        private ISAPIValidationService GetValidationService()
        {
            return (ISAPIValidationService) CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
        }

        /// <summary>
        /// This is returned without ToList, so the query runs when the caller enumerates it, and
        /// that must happen while dataSession is open.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardBySalesPersonId(IDataSession dataSession, int salesPersonId)
        {
            var query = new CardQuery();
            query.Add(new SalesPersonCriterion(salesPersonId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query);
        }

        /// <summary>
        /// Also deferred. RemoveReferenceToCommentIdForAllCards enumerates it while updating the
        /// matching cards.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByCommentId(IDataSession dataSession, int commentId)
        {
            var query = new CardQuery();
            query.Add(new CommentCriterion(commentId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query);
        }

        /// <summary>
        /// Deferred like the two queries above.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByPaymentMethodId(IDataSession dataSession, int paymentMethodId)
        {
            var query = new CardQuery();
            query.Add(new PaymentMethodCriterion(paymentMethodId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query);
        }

        /// <summary>
        /// Materialised with ToList, so RemoveReferenceToShippingMethodIdForAllCards loops over a
        /// fixed list while updating cards.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByShippingMethodId(IDataSession dataSession, int shippingMethodId)
        {
            var query = new CardQuery();
            query.Add(new ShippingMethodCriterion(shippingMethodId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Materialised, and used by RemoveReferenceToCustomListValueIdForAllCards.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByCustomListValueId(IDataSession dataSession, int valueId)
        {
            var query = new CardQuery();
            query.Add(new CustomListValueCriterion(valueId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Returns a list, so the int overload below can dispose its session before returning.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByTaxCodeId(IDataSession dataSession, int taxCodeId)
        {
            var query = new CardQuery();
            query.Add(new TaxCodeCriterion(taxCodeId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Opens a plain data session rather than a unit of work and does not call Authorize. The
        /// inner overload casts the session to IUnitOfWork, so the session object must support
        /// that.
        /// </summary>
        public IEnumerable<IIntCard> GetCardByTaxCodeId(int taxCodeId)
        {
            using (IDataSession dataSession = CompanyFile.GetNewDataSession())
                return GetCardByTaxCodeId(dataSession, taxCodeId);
        }

        /// <summary>
        /// Uses a summary session. The nullable id comes directly from the repository and is not
        /// checked here.
        /// </summary>
        public int? GetCardIdByIdentifier(string identifier)
        {
            using (var dataSession = CompanyFile.GetSummaryDataSession(true))
                return ((ICardRepository) Repository).GetCardIdByIdentifier(dataSession, identifier);
        }

        /// <summary>
        /// The criterion is chosen by firstName. For example, ("Ann", "Lee") uses
        /// FirstAndLastNameCriterion, while (null or "", "Lee Pty") uses
        /// CompanyOrLastNameCriterion, and in that case only companyOrLastName matters.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardsByName(IDataSession dataSession, string firstName,
             string companyOrLastName)
        {
            var query = new CardQuery();
            ICardCriterion cardCriterion = !String.IsNullOrEmpty(firstName) ? (ICardCriterion) new FirstAndLastNameCriterion(firstName, companyOrLastName) :
                                                               new CompanyOrLastNameCriterion(companyOrLastName);
            query.Add(cardCriterion);
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Uses a plain data session. The inner overload returns a list, so the result survives
        /// disposal.
        /// </summary>
        public IEnumerable<IIntCard> GetCardsByName(string firstName, string companyOrLastName)
        {
            using (IDataSession dataSession = CompanyFile.GetNewDataSession())
                return GetCardsByName(dataSession, firstName, companyOrLastName);
        }

        /// <summary>
        /// Uses a summary session, unlike GetCardsByName, which uses a plain data session.
        /// </summary>
        public IEnumerable<IIntCard> GetCardsByNameAndType(string firstName, string companyOrLastName, CardType cardType)
        {
            using (var dataSession = CompanyFile.GetSummaryDataSession(true))
                return GetCardsByNameAndType(dataSession, firstName, companyOrLastName, cardType);
        }

        /// <summary>
        /// Uses the same name-criterion choice as GetCardsByName, with an added CardTypeCriterion.
        /// This criterion is added for any cardType value, so CardType.None is passed through as
        /// is.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardsByNameAndType(IDataSession session, string firstName, string companyOrLastName, CardType cardType)
        {
            var query = new CardQuery();
            ICardCriterion cardCriterion = !String.IsNullOrEmpty(firstName) ? (ICardCriterion)new FirstAndLastNameCriterion(firstName, companyOrLastName) :
                                                               new CompanyOrLastNameCriterion(companyOrLastName);
            query.Add(cardCriterion);
            query.Add(new CardTypeCriterion(cardType));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) session, query).ToList();
        }

        /// <summary>
        /// The answer comes from a dedicated repository method rather than from a CardQuery.
        /// </summary>
        public bool HasCardsLinkedToAccount(IDataSession dataSession, int accountId)
        {
            return ((ICardRepository) Repository).HasCardsWithLinkedAccount((IUnitOfWork) dataSession, accountId);
        }

        /// <summary>
        /// Materialised list of cards that match AccountCriterion for accountId.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByAccountId(IDataSession dataSession, int accountId)
        {
            var query = new CardQuery();
            query.Add(new AccountCriterion(accountId));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Matches cards by employee start date through EmployeeStartDateCriterion. How dates are
        /// compared is left to the criterion.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByEmployeeStartDate(IDataSession dataSession, DateTime startDate)
        {
            var query = new CardQuery();
            query.Add(new EmployeeStartDateCriterion(startDate));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Same as the start-date query but uses EmployeeTerminationDateCriterion.
        /// </summary>
        public IEnumerable<ISAPICard> GetCardByEmployeeTerminationDate(IDataSession dataSession, DateTime terminationDate)
        {
            var query = new CardQuery();
            query.Add(new EmployeeTerminationDateCriterion(terminationDate));
            return ((ICardRepository) Repository).GetItems((IUnitOfWork) dataSession, query).ToList();
        }

        /// <summary>
        /// Clears the comment link on both the selling and buying sides, each checked with 'as'. A
        /// card that implements both interfaces has both cleared, and one that implements neither
        /// is still passed to UpdateItem unchanged.
        /// </summary>
        public void RemoveReferenceToCommentIdForAllCards(IDataSession dataSession, int commentId)
        {
            foreach (ISAPICard card in GetCardByCommentId(dataSession, commentId))
            {
                var customer = card as ICustomer;
                if (customer != null && customer.SellingDetails != null)
                    customer.SellingDetails.SaleCommentId = null;

                var supplier = card as ISupplier;
                if (supplier != null && supplier.BuyingDetails != null)
                    supplier.BuyingDetails.PurchaseCommentId = null;

                UpdateItem(dataSession, card, false);
            }
        }

        /// <summary>
        /// Same pattern as the comment removal, for ShippingMethodId on SellingDetails and
        /// BuyingDetails.
        /// </summary>
        public void RemoveReferenceToShippingMethodIdForAllCards(IDataSession dataSession, int shippingMethodId)
        {
            foreach (ISAPICard card in GetCardByShippingMethodId(dataSession, shippingMethodId))
            {
                var customer = card as ICustomer;
                if (customer != null && customer.SellingDetails != null)
                    customer.SellingDetails.ShippingMethodId = null;

                var supplier = card as ISupplier;
                if (supplier != null && supplier.BuyingDetails != null)
                    supplier.BuyingDetails.ShippingMethodId = null;

                UpdateItem(dataSession, card, false);
            }
        }

        /// <summary>
        /// ToList takes a snapshot, so Remove does not change the collection being enumerated.
        /// Every occurrence of valueId is removed. For example, values [3, 7, 3] with valueId 3
        /// become [7].
        /// </summary>
        public void RemoveReferenceToCustomListValueIdForAllCards(IDataSession dataSession, int valueId)
        {
            foreach (ISAPICard card in GetCardByCustomListValueId(dataSession, valueId))
            {
                foreach (int item in card.CustomListValues.ToList())
                    if (item == valueId)
                        card.CustomListValues.Remove(item);
                UpdateItem(dataSession, card, false);
            }
        }

        /// <summary>
        /// Extends the base results and returns them all. Entries with an explicit Warning severity
        /// sit alongside ones left at the ValidationResult default or set to Error, and the caller
        /// decides which of them block the delete.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds,
            ICard itemToDelete)
        {
            var validations = base.PerformDeleteValidation(ds, itemToDelete).ToList();

            var card = (ISAPICard) itemToDelete;
            // Existing contact logs add only a warning. OnBeforeItemDelete deletes those logs if
            // the delete goes ahead.
            if (ContactLogService.GetContactLogCountByCardId(ds, card.Id) > 0)
            {
                validations.Add(
                    new ValidationResult
                    {
                        BusinessObject = card,
                        Code = ValidationCodes.CardIsReferencedByContactLog,
                        Severity = Severity.Warning
                    });
            }

            // Only registers with a nonzero Activity or Adjustment value count. The break stops
            // after the first one, so at most one register warning is added however many registers
            // qualify.
            foreach (ICardRegister register in CardRegisterService.GetItemsByCardId(ds, card.Id))
            {
                if (register.Register.Activity.Value != 0 || register.Register.Adjustment.Value != 0)
                {
                    validations.Add(
                        new ValidationResult
                        {
                            BusinessObject = card,
                            Code = ValidationCodes.CardIsReferencedByCardRegister,
                            Severity = Severity.Warning
                        });
                    break;
                }
            }

            // REASON: cards are not allowed to be deleted when there are journal transactions referencing the card
            var journalTransactionCount =
                ((ISAPIJournalService) CompanyFile.Application.CreateService<IJournalService>(CompanyFile))
                    .GetJournalTransactionsByCardId(ds, card.Id)
                    .Count();

            if (journalTransactionCount > 0)
            {
                validations.Add(
                    new ValidationResult
                    {
                        BusinessObject = card,
                        Code = ValidationCodes.CardIsReferencedByJournalTransaction,
                    });
            }

            // REASON: cards are not allowed to be deleted when there are jobs referencing the card
            var jobs = ((ISAPIJobService) CompanyFile.Application.CreateService<IJobService>(CompanyFile)).GetJobsByCard(ds, card);
            // Count() enumerates the whole job sequence just to test whether it is empty.
            if (jobs.Count() > 0)
            {
                validations.Add(
                    new ValidationResult
                    {
                        BusinessObject = card,
                        Code = ValidationCodes.CardIsReferencedByJob,
                    });
            }

            // The cash payment and cash receipt template checks apply to every card type, before
            // the type-specific switch.
            if (CompanyFile.Application.CreateService<ISAPICashPaymentEventTemplateService>(CompanyFile).HasReferenceCardId(ds, card.Id))
            {
                validations.Add(
                   new ValidationResult
                   {
                       BusinessObject = card,
                       Code = ValidationCodes.CardIsLinkedToCashEventTemplate,
                   }
               );
            }

            if (CompanyFile.Application.CreateService<ISAPICashReceiptEventTemplateService>(CompanyFile).HasReferenceCardId(ds, card.Id))
            {
                validations.Add(
                    new ValidationResult
                    {
                        BusinessObject = card,
                        Code = ValidationCodes.CardIsLinkedToCashReceiptEventTemplate,
                    });
            }

            // Personal cards, and any type without a case, get only the checks made above the
            // switch.
            switch (card.Type)
            {
                case CardType.Customer:
                    // Sale events, sale orders and sale quotes are each checked separately but all
                    // report CardIsLinkedToSaleEvent, so a customer linked to all three gets that
                    // code three times.
                    if (((ISAPISaleEventService) CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile))
                            .HasEventsReferencedCard(ds, card.Id))
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleEvent,
                            }
                        );
                    }

                    if (((ISAPISaleOrderService) CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile)).HasReferenceCardId(ds, card.Id))
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleEvent,
                            }
                        );
                    }

                    if (((ISAPISaleQuoteService) CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile)).HasReferenceCardId(ds, card.Id))
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleEvent,
                            }
                        );
                    }

                    // Each of the three sale template kinds has its own validation code, unlike
                    // the sale documents above.
                    if (((ISAPISaleEventTemplateService) CompanyFile.Application.CreateService<ISaleEventTemplateService>(CompanyFile)).GetSaleEventTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleEventTemplate,
                            }
                        );
                    }

                    if (((ISAPISaleOrderTemplateService) CompanyFile.Application.CreateService<ISaleOrderTemplateService>(CompanyFile)).GetSaleOrderTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleOrderTemplate,
                            }
                       );
                    }

                    if (((ISAPISaleQuoteTemplateService) CompanyFile.Application.CreateService<ISaleQuoteTemplateService>(CompanyFile)).GetSaleQuoteTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToSaleQuoteTemplate,
                            }
                        );
                    }

                    // This check uses the activity slip service's HasReferenceToEmployee with the
                    // customer's id, and the next check looks up slips by customer id. Both report
                    // CardReferencedCannotDelete as an error.
                    if (IsReferencedByActivitySlips(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.CardReferencedCannotDelete,
                                            Severity = Severity.Error
                                        });
                    }

                    if(IsCustomerReferencedByActivitySlips(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.CardReferencedCannotDelete,
                                            Severity = Severity.Error
                                        });
                    }

                    // Timesheet entries that reference this card as a customer block deletion with
                    // the same error code as the activity slip checks.
                    if(IsCustomerReferencedByTimeSheetEntries(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.CardReferencedCannotDelete,
                                            Severity = Severity.Error
                                        });
                    }
                    // Bank feed rules are checked through the repository for both customers and
                    // suppliers, and are reported as an error.
                    if (IsCardReferencedByBankFeedRules(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.CardReferencedByBankFeedRule,
                            Severity = Severity.Error
                        });
                    }
                    break;

                case CardType.Supplier:
                    // HasPrimarySupplierReorder takes only the card id, not ds. The result added
                    // for it also leaves BusinessObject unset, unlike the other entries.
                    var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
                    if (itemService.HasPrimarySupplierReorder(card.Id))
                    {
                        validations.Add(new ValidationResult
                                            {
                                                Code = ValidationCodes.PrimarySupplierIsReferencedByItem,
                                                Severity = Severity.Error
                                            });
                    }
                    // The purchase event, purchase order and purchase quote checks all report
                    // CardIsLinkedToPurchaseEvent, so one supplier can produce that code up to
                    // three times.
                    if (((ISAPIPurchaseEventService) CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile)).HasEventsReferenceCardId(ds, card.Id))
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToPurchaseEvent,
                            }
                        );
                    }

					if (((ISAPIPurchaseOrderService) CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile)).HasReferenceCardId(ds, card.Id))
                    {
                        validations.Add(
                             new ValidationResult
                             {
                                 BusinessObject = card,
                                 Code = ValidationCodes.CardIsLinkedToPurchaseEvent,
                             }
                         );
                    }

                    if (((ISAPIPurchaseQuoteService) CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile)).HasReferenceCardId(ds, card.Id))
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToPurchaseEvent,
                            }
                        );
                    }

                    // The three purchase template kinds each report their own code.
                    if (((ISAPIPurchaseEventTemplateService) CompanyFile.Application.CreateService<IPurchaseEventTemplateService>(CompanyFile)).GetPurchaseEventTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToPurchaseEventTemplate,
                            }
                        );
                    }

                    if (((ISAPIPurchaseOrderTemplateService) CompanyFile.Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile)).GetPurchaseOrderTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToPurchaseOrderTemplate,
                            }
                        );
                    }

                    if (((ISAPIPurchaseQuoteTemplateService) CompanyFile.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile)).GetPurchaseQuoteTemplatesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToPurchaseQuoteTemplate,
                            }
                        );
                    }

                    // Tax codes linked to the supplier card are counted and block with
                    // CardIsLinkedToTaxCode.
                    if (((ISAPITaxCodeService) CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile)).GetTaxCodesByCard(ds, card.Id).Count() > 0)
                    {
                        validations.Add(
                            new ValidationResult
                            {
                                BusinessObject = card,
                                Code = ValidationCodes.CardIsLinkedToTaxCode,
                            }
                        );
                    }

                    // For suppliers, the activity slip employee check reports
                    // CardReferencedByEmployee rather than the customer code.
                    if (IsReferencedByActivitySlips(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.CardReferencedByEmployee,
                            Severity = Severity.Error
                        });
                    }
                    if (IsCardReferencedByBankFeedRules(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.CardReferencedByBankFeedRule,
                            Severity = Severity.Error
                        });
                    }
                    break;

                case CardType.Employee:
                    // Cards that name this employee as sales person produce only a warning.
                    // OnBeforeItemDelete clears those references through
                    // RemoveSalesPersonIdReferences.
                    var cardsBySalesPersonId =
                        GetCardBySalesPersonId(ds, itemToDelete.Id)
                            .ToList()
                            .Count();
                    if (cardsBySalesPersonId > 0)
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.EmployeeReferencedByCard,
                                            Severity = Severity.Warning
                                        });

                    // The counts from sale events, orders and quotes are summed into one result.
                    // For example, 2 events, 0 orders and 1 quote give 3, which adds a single
                    // EmployeeIsReferenceByItem.
                    var salesItemsCount = CompanyFile.Application.CreateService<ISAPISaleEventService>(CompanyFile)
                        .GetSaleEventBySalesPersonId(ds, itemToDelete.Id)
                        .Count();

                    salesItemsCount += CompanyFile.Application.CreateService<ISAPISaleOrderService>(CompanyFile)
                        .GetSaleOrderBySalesPersonId(ds, itemToDelete.Id)
                        .Count();

                    salesItemsCount += CompanyFile.Application.CreateService<ISAPISaleQuoteService>(CompanyFile)
                        .GetSaleQuoteBySalesPersonId(ds, itemToDelete.Id)
                        .Count();
                    if (salesItemsCount > 0)
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.EmployeeIsReferenceByItem
                                        });

                    // The template counts are summed the same way, and any nonzero total adds one
                    // EmployeeIsReferenceByItemTemplate.
                    var templatesCount = CompanyFile.Application.CreateService<ISAPISaleEventTemplateService>(CompanyFile)
                        .GetSaleEventTemplateBySalesPersonId(ds, itemToDelete.Id)
                        .Count();

                    templatesCount += CompanyFile.Application.CreateService<ISAPISaleOrderTemplateService>(CompanyFile)
                        .GetSaleOrderTemplateBySalesPersonId(ds, itemToDelete.Id)
                        .Count();

                    templatesCount += CompanyFile.Application.CreateService<ISAPISaleQuoteTemplateService>(CompanyFile)
                        .GetSaleQuoteTemplateBySalesPersonId(ds, itemToDelete.Id)
                        .Count();
                    if (templatesCount > 0)
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.EmployeeIsReferenceByItemTemplate
                                        });

                    // Employee payment events, timesheet entries and activity slips each add their
                    // own result. The last two are marked as errors.
                    if (IsReferencedByEmployeePaymentEvent(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.EmployeeReferencedByEmployeePaymentEvent
                                        });
                    }
                    if (IsReferencedByTimeSheetEntries(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.CardReferencedByTimeSheetEntries,
                                            Severity = Severity.Error
                                        });
                    }
                    if(IsReferencedByActivitySlips(ds, itemToDelete.Id))
                    {
                        validations.Add(new ValidationResult
                                        {
                                            BusinessObject = itemToDelete,
                                            Code = ValidationCodes.CardReferencedByActivitySlip,
                                            Severity = Severity.Error
                                        });
                    }
                    break;
            }

            // The list holds every finding from the base and from these checks, in the order they
            // were found.
            return validations;
        }

        /// <summary>
        /// Each helper below creates its service anew for each call and answers using the caller's
        /// session.
        /// </summary>
        private bool IsReferencedByActivitySlips(IDataSession ds, int cardId)
        {
            return ((ISAPIActivitySlipService) CompanyFile.Application.CreateService<IActivitySlipService>(CompanyFile)).HasReferenceToEmployee(ds, cardId);
        }

        private bool IsCustomerReferencedByActivitySlips(IDataSession ds, int cardId)
        {
            return ((ISAPIActivitySlipService) CompanyFile.Application.CreateService<IActivitySlipService>(CompanyFile)).GetActivitySlipByCustomerId(ds, cardId).Any();
        }

        private bool IsReferencedByTimeSheetEntries(IDataSession ds, int cardId)
        {
            return
                ((ISAPITimesheetEntryService) CompanyFile.Application.CreateService<ITimesheetEntryService>(CompanyFile))
                    .HasReferenceToEmployee(ds, cardId);
        }

        private bool IsCustomerReferencedByTimeSheetEntries(IDataSession ds, int customerId)
        {
            return
                ((ISAPITimesheetEntryService) CompanyFile.Application.CreateService<ITimesheetEntryService>(CompanyFile))
                    .HasReferenceToCustomer(ds, customerId);
        }

        /// <summary>
        /// The only reference check here that goes through the card repository rather than another
        /// service.
        /// </summary>
        private bool IsCardReferencedByBankFeedRules(IDataSession ds, int cardId)
        {
            return ((ICardRepository) Repository).IsCardReferencedByBankFeedRules((IUnitOfWork) ds, cardId);
        }

        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, int cardId)
        {
            return
                ((ISAPIEmployeePaymentEventService) CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile))
                    .HasReferenceToEmployee(ds, cardId);
        }

        /// <summary>
        /// Only supplier and employee cards are snapshotted, because only they are audited.
        /// GetItemById is called without ds, so the copy is loaded separately from the pending
        /// update.
        /// </summary>
        protected override void OnUpdateItem(IDataSession ds, ICard card)
        {
            if (card.Type == CardType.Supplier || card.Type == CardType.Employee)
            {
                _preSavedCardCopy = GetItemById(card.Id);
            }
        }

        /// <summary>
        /// Submits the pending card changes first, then builds audit history from the snapshot
        /// taken in OnUpdateItem and the saved item.
        /// </summary>
        protected override void OnAfterItemUpdated(IDataSession ds, ICard item)
        {
            ((ISubmittableContext) (IUnitOfWork) ds).SubmitChanges();
            ProcessAuditHistory(ds, item, AuditHistoryOperationType.Update);
        }

        /// <summary>
        /// Runs the whole insert in its own unit of work. When warnings exist and ignoreWarnings is
        /// false, it returns null without any SubmitChanges, so the warnings reach the caller
        /// through validationResults and nothing is saved.
        /// </summary>
        protected internal override ICard InsertItem(ICard item, out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings)
        {
            var svcBalanceAndHistory = CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                // The base insert uses this unit of work, and its results flow out through the out
                // parameter whatever happens next.
                var card = base.InsertItem(ds, item, true, out validationResults, ignoreWarnings, true);
                // Only warnings are tested here. Handling of results with other severities is left
                // to the base insert.
                if(!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                        return null;
                }

                ((ISubmittableContext) ds).SubmitChanges();

                // Create matching card balance and history
                svcBalanceAndHistory.CreateItem(ds, card.Id);

                // Save the changes to the card balance and history within the card unit of work
                ((ISubmittableContext) ds).SubmitChanges();

                // process audit history here
                ProcessAuditHistory(ds, card, AuditHistoryOperationType.Create);
                // The card has been submitted twice by this point, once after the insert and once
                // after its balance-and-history row was created, and audit history has been
                // processed for it.
                return card;
            }
        }

        /// <summary>
        /// For an Update the snapshot is used as the earlier state. For a Create there is no
        /// earlier state, so every audited banking detail is compared against null.
        /// </summary>
        protected void ProcessAuditHistory(IDataSession ds, ICard savedCard, AuditHistoryOperationType opType)
        {
            var preSavedCard = opType == AuditHistoryOperationType.Update ? _preSavedCardCopy : null;
            // The field is cleared on every call, including for card types that are not audited,
            // so a snapshot cannot carry over into a later update.
            _preSavedCardCopy = null;

            // Only create audit checks for Employee & Supplier cards
            if (savedCard.Type != CardType.Supplier && savedCard.Type != CardType.Employee)
                return;

            // The timestamp is taken once, so every detail from this save shares the same Created
            // value.
            IList<IAuditHistoryDetails> auditHistoryDtls = GetAuditChanges(preSavedCard, savedCard, new AuditableHelper<IBankingDetails>(),
                opType, DateUtility.NowForServices());

            if (auditHistoryDtls.Any())
            {
                var auditHistorySvc = CompanyFile.Application.CreateService<ISAPIAuditHistoryService>(CompanyFile);

                // A single sequencer Guid is shared by all details from this save, which links
                // them together when stored.
                var sequencerId = Guid.NewGuid();
                auditHistoryDtls.ForEach(ahd =>
                {
                    // A detail is cached for notification only when AddAuditHistoryDetails returns
                    // at least one result. The notification is then sent once after the loop, even
                    // if nothing was cached.
                    if (auditHistorySvc.AddAuditHistoryDetails(ds, ahd, sequencerId).Any())
                    {
                        _auditHistoryNotifier.CacheAuditHistoryChanges(ahd);
                    }
                });

                _auditHistoryNotifier.SendAuditHistoryNotification();
            }
        }

        /// <summary>
        /// Returns null for a null card or a type other than supplier or employee. It throws
        /// ArgumentException when a snapshot of a different type is passed, for example "Mismatch
        /// in CardTypes. PreSaved: Supplier - saved: Employee".
        /// </summary>
        public IList<IAuditHistoryDetails> GetAuditChanges(ICard preSavedCard, ICard savedCard,
            IAuditableHelper<IBankingDetails> auditablehelper, AuditHistoryOperationType opType, DateTime dateCreated)
        {
            if (savedCard == null || (savedCard.Type != CardType.Supplier && savedCard.Type != CardType.Employee))
                return null;
            if (preSavedCard != null && preSavedCard.Type != savedCard.Type)
                throw new ArgumentException(string.Format("Mismatch in CardTypes. PreSaved: {0} - saved: {1}", preSavedCard.Type, savedCard.Type));

            // Starts as an empty list, which is replaced by one of the two type-specific builders.
            IList<IAuditHistoryDetails> auditHistoryDtls = new List<IAuditHistoryDetails>();
            if (savedCard.Type == CardType.Supplier)
            {
                auditHistoryDtls = GetSupplierAuditChanges(savedCard, preSavedCard, auditablehelper, opType, dateCreated);
            }
            else if (savedCard.Type == CardType.Employee)
            {
                auditHistoryDtls = GetEmployeeAuditChanges(savedCard, preSavedCard, auditablehelper, opType, dateCreated);
            }

            return auditHistoryDtls;
        }

        /// <summary>
        /// A supplier has one set of banking details, so this returns at most one audit entry.
        /// </summary>
        private List<IAuditHistoryDetails> GetSupplierAuditChanges(ICard savedCard, ICard preSavedCard,
            IAuditableHelper<IBankingDetails> auditablehelper, AuditHistoryOperationType opType, DateTime dateCreated)
        {
            var auditHistoryDtls = new List<IAuditHistoryDetails>();
            // Casts the supplier's PaymentDetails to the concrete SupplierPaymentDetails to reach
            // BankingDetailsId.
            var supplierPaymentDetails = (SupplierPaymentDetails) ((ISupplier) savedCard).PaymentDetails;

            IBankingDetails preSavedBankingDetails = null;
            // The earlier banking details are used only for an Update. With no snapshot, or for a
            // Create, the comparison is against null.
            if (preSavedCard != null)
            {
                if (AuditHistoryOperationType.Update == opType)
                    preSavedBankingDetails = ((ISupplier) preSavedCard).PaymentDetails.BankDetails;
            }
            List<IAuditHistoryChange> changedValues = auditablehelper.GetAuditableChanges(preSavedBankingDetails,
                supplierPaymentDetails.BankDetails);

            if (changedValues.Any())
            {
                // BankingDetailsId must have a value whenever a change is found, because .Value is
                // read to build the metadata.
                AuditHistoryDetails cardAuditHistory = CreateAuditHistory(savedCard, changedValues, auditablehelper,
                    supplierPaymentDetails.BankingDetailsId.Value, dateCreated);

                auditHistoryDtls.Add(cardAuditHistory);
            }
            return auditHistoryDtls;
        }

        /// <summary>
        /// Compares banking details per pay allocation key and returns one audit entry for each
        /// allocation that changed.
        /// </summary>
        private List<IAuditHistoryDetails> GetEmployeeAuditChanges(ICard savedCard, ICard preSavedCard,
            IAuditableHelper<IBankingDetails> auditablehelper, AuditHistoryOperationType opType, DateTime dateCreated)
        {
            var auditHistoryDtls = new List<IAuditHistoryDetails>();
            var savedPayAllocations = ((IEmployee) savedCard).PayAllocations;
            IDictionary<int, IEmployeePayAllocation> preSavedPayAllocations = new Dictionary<int, IEmployeePayAllocation>();
            if (preSavedCard != null)
            {
                if (AuditHistoryOperationType.Update == opType)
                {
                    IEmployee preSavedEmployee = (IEmployee) preSavedCard;
                    preSavedPayAllocations = preSavedEmployee.PayAllocations;
                }
            }
            // Only saved allocations are visited. For example, with earlier keys {1,2} and saved
            // keys {2,3}, key 2 is compared with its old details, key 3 with null, and the removed
            // key 1 is not examined.
            savedPayAllocations.ForEach(savedPayAlloc =>
                                        {
                                            IBankingDetails preSavedBankingDetails = null;
                                            IBankingDetails savedBankingDetails = savedPayAlloc.Value.BankingDetails;
                                            if (preSavedPayAllocations.ContainsKey(savedPayAlloc.Key))
                                                preSavedBankingDetails =
                                                    preSavedPayAllocations[savedPayAlloc.Key].BankingDetails;

                                            List<IAuditHistoryChange> changedValues = auditablehelper.GetAuditableChanges(
                                                preSavedBankingDetails, savedBankingDetails);

                                            if (changedValues.Any())
                                            {
                                                AuditHistoryDetails cardAuditHistory = CreateAuditHistory(savedCard,
                                                    changedValues, auditablehelper,
                                                    ((EmployeePayAllocation) savedPayAlloc.Value).BankingDetailsId,
                                                    dateCreated);
                                                auditHistoryDtls.Add(cardAuditHistory);
                                            }
                                        });
            return auditHistoryDtls;
        }

        /// <summary>
        /// The operation type stored comes from the helper's reading of the changes, not from the
        /// opType passed to ProcessAuditHistory.
        /// </summary>
        private AuditHistoryDetails CreateAuditHistory(ICard savedCard, List<IAuditHistoryChange> changedValues, IAuditableHelper<IBankingDetails> auditablehelper, int bankingDtlsId, DateTime dateCreated)
        {
            AuditHistoryOperationType savedOpType = auditablehelper.GetAuditHistoryOperationType(changedValues);

            // EntityType is the enum member name, such as "Supplier". Metadata records the banking
            // row, for example "BankingDetailsId: 42".
            var cardAuditHistory = new AuditHistoryDetails
            {
                Created = dateCreated,
                ResourceId = savedCard.Id,
                ResourceName = GetCardFullName(savedCard),
                EntityType = Enum.GetName(typeof(CardType), savedCard.Type),
                OperationType = savedOpType,
                Metadata = string.Format("BankingDetailsId: {0}", bankingDtlsId),
                AuditChanges = changedValues
            };

            return cardAuditHistory;
        }

        /// <summary>
        /// Non-individual cards use CompanyName. Individuals with a non-empty Name2 give "Name,
        /// Name2", so Name "A" and Name2 "B" give "A, B". Otherwise Name is returned alone.
        /// </summary>
        public string GetCardFullName(ICard card)
        {
            if (!card.IsIndividual)
                return card.CompanyName;

            return !string.IsNullOrEmpty(card.Name2) ? card.Name + ", " + card.Name2 : card.Name;
        }

        /// <summary>
        /// Removes dependent data before the card row goes. Every step uses the delete's session,
        /// and the image removal submits that session immediately.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, ICard itemToDelete)
        {
            ICardImage image = GetCardImage(ds, itemToDelete.Id);
            if (image != null)
                RemoveCardImage(ds, image);
            ((ICardRepository) Repository).RemoveSalesPersonIdReferences((IUnitOfWork) ds, itemToDelete.Id);

            // Payroll details are deleted only for employees. The register, contact log, balance
            // and pay run cleanup below runs for every card type.
            if (itemToDelete.Type == CardType.Employee)
                DeleteAssociatedEmployeeAggregates(ds, itemToDelete.Id);

            DeleteCardRegisters(ds, itemToDelete.Id);
            DeleteCardContactLogs(ds, itemToDelete.Id);
            DeleteCardBalanceAndHistory(ds, itemToDelete.Id);
            RemoveReferenceToPayRun(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Deletes each register one at a time through the register service, including those whose
        /// nonzero values only produced a warning.
        /// </summary>
        private void DeleteCardRegisters(IDataSession ds, int cardId)
        {
            foreach (ICardRegister cardRegister in CardRegisterService.GetItemsByCardId(ds, cardId))
                CardRegisterService.DeleteItem(ds, cardRegister);
        }

        /// <summary>
        /// Deletes each contact log through the contact log service, matching the warning raised
        /// during delete validation.
        /// </summary>
        private void DeleteCardContactLogs(IDataSession ds, int cardId)
        {
            foreach (IContactLog contactLog in ContactLogService.GetItemsByCardId(ds, cardId))
                ContactLogService.DeleteItem(ds, contactLog);
        }

        /// <summary>
        /// Used only by CombineCards to save the merged balance and history on the caller's
        /// session.
        /// </summary>
        private void UpdateCardBalanceAndHistory(IDataSession ds, ISAPICardBalanceAndHistory cardPaymentHistory)
        {
            CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile)
                .UpdateItem(ds, cardPaymentHistory);
        }

        /// <summary>
        /// Deletes the balance-and-history row by card id. InsertItem creates that row for each new
        /// card.
        /// </summary>
        private void DeleteCardBalanceAndHistory(IDataSession ds, int cardId)
        {
            CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile)
                .DeleteItem(ds, cardId);
        }

        /// <summary>
        /// Deletes the single payroll details record returned for the employee, if there is one.
        /// </summary>
        private void DeleteAssociatedEmployeeAggregates(IDataSession ds, int employeeId)
        {
            var employeePayrollDetailsService =
                CompanyFile.Application.CreateService<ISAPIEmployeePayrollDetailsService>(CompanyFile);

            VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePayrollDetails employeePayrollDetails =
                employeePayrollDetailsService.GetEmployeePayrollDetailsByEmployee(ds, employeeId);
            if (employeePayrollDetails != null)
                employeePayrollDetailsService.DeleteItem(ds, employeePayrollDetails);
        }

        /// <summary>
        /// Merges the secondary card's balances, registers, foreign balances and activity slip
        /// transactions into the primary card. It returns silently, doing nothing, when the two
        /// loaded cards have different runtime types.
        /// </summary>
        public void CombineCards(IDataSession ds, ICardPair cardPair)
        {
            var primaryCard = Repository.GetItemById((IUnitOfWork) ds, cardPair.PrimaryCardId);
            var cardToCombine = Repository.GetItemById((IUnitOfWork) ds, cardPair.SecondaryCardId);
            if (primaryCard.GetType() != cardToCombine.GetType())
                return;

            var svcCardBalanceHistory = CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            var svcActivitySlipTrans = CompanyFile.Application.CreateService<ISAPIActivitySlipTransactionService>(CompanyFile);

            // merge card payment history
            ISAPICardBalanceAndHistory primaryCardBalanceAndHistory = svcCardBalanceHistory.GetItemByCardId(ds, cardPair.PrimaryCardId);
            ISAPICardBalanceAndHistory cardDoomedBalanceAndHistory = svcCardBalanceHistory.GetItemByCardId(ds, cardPair.SecondaryCardId);

            // The balance history is merged only for customers and suppliers. Both balance rows
            // are loaded beforehand for every type.
            if (primaryCard is ICustomer || primaryCard is ISupplier)
            {
                // for now assume that balance history is empty for employees.
                if (cardDoomedBalanceAndHistory.HistoryHighestBalance > primaryCardBalanceAndHistory.HistoryHighestBalance)
                    primaryCardBalanceAndHistory.HistoryHighestBalance = cardDoomedBalanceAndHistory.HistoryHighestBalance;
                if (cardDoomedBalanceAndHistory.HistoryHighestTransactionAmount > primaryCardBalanceAndHistory.HistoryHighestTransactionAmount)
                    primaryCardBalanceAndHistory.HistoryHighestTransactionAmount = cardDoomedBalanceAndHistory.HistoryHighestTransactionAmount;

                // The later date wins. When the primary has no date, the secondary's value is
                // taken even if it is null too. A null secondary never replaces a primary date,
                // because a lifted comparison with null is false.
                if (!primaryCardBalanceAndHistory.HistoryLastPayment.HasValue || cardDoomedBalanceAndHistory.HistoryLastPayment > primaryCardBalanceAndHistory.HistoryLastPayment)
                    primaryCardBalanceAndHistory.HistoryLastPayment = cardDoomedBalanceAndHistory.HistoryLastPayment;

                if (!primaryCardBalanceAndHistory.HistoryLastTransaction.HasValue || cardDoomedBalanceAndHistory.HistoryLastTransaction > primaryCardBalanceAndHistory.HistoryLastTransaction)
                    primaryCardBalanceAndHistory.HistoryLastTransaction = cardDoomedBalanceAndHistory.HistoryLastTransaction;

                // Totals and the current balance are added. For example, a primary CurrentBalance
                // of 100 plus 250 gives 350.
                primaryCardBalanceAndHistory.HistoryTotalDaysToPay += cardDoomedBalanceAndHistory.HistoryTotalDaysToPay;
                primaryCardBalanceAndHistory.HistoryTotalNumberPaid += cardDoomedBalanceAndHistory.HistoryTotalNumberPaid;

                primaryCardBalanceAndHistory.CurrentBalance += cardDoomedBalanceAndHistory.CurrentBalance;

                UpdateCardBalanceAndHistory(ds, primaryCardBalanceAndHistory);
            }

            // merge card registers
            IEnumerable<ICardRegister> cardDoomedCardRegisters = CardRegisterService.GetItemsByCardId(ds, cardPair.SecondaryCardId);
            List<ICardRegister> primaryCardRegisters = CardRegisterService.GetItemsByCardId(ds, cardPair.PrimaryCardId).ToList();
            foreach (ICardRegister cardDoomedCardRegister in cardDoomedCardRegisters)
            {
                // Registers are matched by primary card id, year and month. A secondary March
                // register with Activity 40 adds to a primary March register with 60, giving 100,
                // or seeds a new register when the primary has none for that month.
                var key = new CardRegisterKey(cardPair.PrimaryCardId, cardDoomedCardRegister.Year, cardDoomedCardRegister.Month);
                var cardRegister = primaryCardRegisters.SingleOrDefault(x => x.GetKey().Equals(key)) ?? CardRegisterService.GetNewItem(key);

                cardRegister.Register.Activity.Value += cardDoomedCardRegister.Register.Activity.Value;
                cardRegister.Register.Adjustment.Value += cardDoomedCardRegister.Register.Adjustment.Value;

                // New registers are inserted and existing ones updated, both on the caller's
                // session. The secondary's registers are left in place here.
                if (cardRegister.IsNew)
                    CardRegisterService.InsertItem(ds, cardRegister, false);
                else
                    CardRegisterService.UpdateItem(ds, cardRegister, false);
            }

            // move card foreign balances
            using (var svcCardBalanceForeignUOW = CompanyFile.GetSummaryDataSession(false))
            {
                // Foreign balances are moved in a separate summary session that is submitted by
                // itself, independently of ds.
                IEnumerable<ISAPICardBalanceForeign> cardBalancesForeignDoomed = CardBalanceForeignService.GetItemsByCardId(svcCardBalanceForeignUOW, cardPair.SecondaryCardId);
                List<ISAPICardBalanceForeign> cardBalancesForeignPrimary = CardBalanceForeignService.GetItemsByCardId(svcCardBalanceForeignUOW, cardPair.PrimaryCardId).ToList();
                foreach (var cardBalFgnDoomed in cardBalancesForeignDoomed)
                {
                    // Matched by ForeignCurrencyId. Local, foreign and conversion opening amounts
                    // are summed into the primary row, which is created if the currency is
                    // missing.
                    var cardBalFgnPrimary =
                        cardBalancesForeignPrimary.SingleOrDefault(x => x.ForeignCurrencyId == cardBalFgnDoomed.ForeignCurrencyId)
                        ?? CardBalanceForeignService.GetNewItem(cardPair.PrimaryCardId, cardBalFgnDoomed.ForeignCurrencyId);

                    cardBalFgnPrimary.CurrentBalanceLocal += cardBalFgnDoomed.CurrentBalanceLocal;
                    cardBalFgnPrimary.CurrentBalanceForeign += cardBalFgnDoomed.CurrentBalanceForeign;
                    cardBalFgnPrimary.ConversionOpeningBalanceForeign += cardBalFgnDoomed.ConversionOpeningBalanceForeign;

                    if (cardBalFgnPrimary.IsNew)
                        CardBalanceForeignService.InsertItem(svcCardBalanceForeignUOW, cardBalFgnPrimary);
                    else
                        CardBalanceForeignService.UpdateItem(svcCardBalanceForeignUOW, cardBalFgnPrimary);

                    // Each secondary foreign balance row is deleted once its amounts have been
                    // added to the primary.
                    CardBalanceForeignService.DeleteItem(svcCardBalanceForeignUOW, cardBalFgnDoomed);
                }

                ((ISubmittableContext) svcCardBalanceForeignUOW).SubmitChanges();
            }

            // move all activity slip transactions to new card
            using (var svcActivitySlipTransUOW = CompanyFile.GetSummaryDataSession(false))
            {
                // Loads every activity slip transaction and filters in memory for those whose
                // CustomerId is the secondary card.
                List<IActivitySlipTransaction> activitySlipTransactions =
                    svcActivitySlipTrans.GetAllItems(svcActivitySlipTransUOW)
                        .Where(a => a.CustomerId == cardPair.SecondaryCardId)
                        .ToList();

                // The matching transactions are repointed to the primary card, and their own
                // session is submitted only when at least one was changed.
                if (activitySlipTransactions.Count > 0)
                {
                    foreach (IActivitySlipTransaction activitySlipTransaction in activitySlipTransactions)
                    {
                        activitySlipTransaction.CustomerId = cardPair.PrimaryCardId;
                        svcActivitySlipTrans.UpdateItem(svcActivitySlipTransUOW, activitySlipTransaction, false);
                    }

                    ((ISubmittableContext) svcActivitySlipTransUOW).SubmitChanges();
                }
            }

            // The primary card itself is updated on the caller's session, which the caller must
            // submit along with the balance and register changes made above.
            Repository.Update((IUnitOfWork) ds, primaryCard);
        }

        /// <summary>
        /// Called for every deleted card. It takes the card out of each pay run that lists it as an
        /// employee and saves that pay run on the same session.
        /// </summary>
        private void RemoveReferenceToPayRun(IDataSession uow, int valueId)
        {
            var svcPayRun = (ISAPIPayRunService) CompanyFile.Application.CreateService<IPayRunService>(CompanyFile);
            foreach (var payrun in svcPayRun.GetPayRunsByEmployee(uow, valueId))
            {
                svcPayRun.RemoveEmployee(uow, payrun, valueId);
                svcPayRun.UpdateItem(uow, payrun, false);
            }
        }

        /// <summary>
        /// Runs the update in its own unit of work and submits it.
        /// </summary>
        public void SetAllTransactionAsTaxablePaymentsReporting(int[] supplierIds)
        {
            using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                SetAllTransactionAsTaxablePaymentsReporting(dataSession, supplierIds);
                ((ISubmittableContext) dataSession).SubmitChanges();
            }
        }

        /// <summary>
        /// The start of the financial year is passed as a date with its time stripped by .Date. The
        /// repository decides which transactions to mark from that date.
        /// </summary>
        public void SetAllTransactionAsTaxablePaymentsReporting(IDataSession dataSession, int[] supplierIds)
        {
            var startOfFinancialYear = CompanyFile.AccountingProperties.StartOfFinancialYear.Date;
            ((ICardRepository) Repository).SetAllTransactionAsTaxablePaymentsReporting((IUnitOfWork) dataSession, supplierIds, startOfFinancialYear);
        }

        /// <summary>
        /// Loads the card by id without a session argument, then applies the ICard overload.
        /// </summary>
        public bool? IsTaxablePaymentsReporting(int cardId)
        {
            return IsTaxablePaymentsReporting(GetItemById(cardId));
        }

        /// <summary>
        /// Non-suppliers and suppliers without BuyingDetails give false. Otherwise the supplier's
        /// own nullable flag is returned, so null comes only from that flag.
        /// </summary>
        public bool? IsTaxablePaymentsReporting(ICard card)
        {
            var supplier = card as ISupplier;
            if (supplier == null || supplier.BuyingDetails == null)
                return false;
            return supplier.BuyingDetails.TaxablePaymentsReporting;
        }

        /// <summary>
        /// Created on first access and reused for the life of this service instance.
        /// </summary>
        private ISAPICardRegisterService CardRegisterService
        {
            get { return _cardRegisterService ?? (_cardRegisterService = (ISAPICardRegisterService)CompanyFile.Application.CreateService<ICardRegisterService>(CompanyFile)); }
        }

        /// <summary>
        /// Same lazy pattern, used by delete validation and by DeleteCardContactLogs.
        /// </summary>
        private ISAPIContactLogService ContactLogService
        {
            get { return _contactLogService ?? (_contactLogService = (ISAPIContactLogService)CompanyFile.Application.CreateService<IContactLogService>(CompanyFile)); }
        }

        /// <summary>
        /// Same lazy pattern. CombineCards is its only user here.
        /// </summary>
        private ISAPICardBalanceForeignService CardBalanceForeignService
        {
            get { return _cardBalanceForeignService ?? (_cardBalanceForeignService = (ISAPICardBalanceForeignService)CompanyFile.Application.CreateService<ICardBalanceForeignService>(CompanyFile)); }
        }
        #endregion
    }
}
