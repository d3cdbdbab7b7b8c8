namespace VALNEVIK.Huxley.Services.Entities
{
    using Huxley.BusinessLayer.Framework.Core;
    using Huxley.API.Configuration;
    using Huxley.API.Core;
    using Huxley.API.Core.Validation;
    using Huxley.API.Entities;
    using Huxley.API.Services.Entities;
    using Huxley.API.Services.Validation;
    using Huxley.BusinessLayer.API.Repositories;
    using Huxley.BusinessLayer.Core;
    using Huxley.Services;
    using Huxley.Services.API.EntityServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Describes service operations on 'CardBalanceForeign'.
    /// </summary>
    [RegisterProfiledType(typeof(ICardBalanceForeignService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    public class CardBalanceForeignService : Huxley.Services.Core.Service, Huxley.Services.API.EntityServices.ISAPICardBalanceForeignService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="companyFile">CompanyFile instance.</param>
        public CardBalanceForeignService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        /// <summary>
        /// The repository is looked up again on every access, not cached. The cast uses "as", so a
        /// repository of the wrong type gives null and the call then fails.
        /// </summary>
        private ICardBalanceForeignRepository CardBalanceForeignRepository
        {
            get { return CompanyFile.RepositoryFactory.GetRepository<Huxley.Services.API.Entities.ISAPICardBalanceForeign>() as ICardBalanceForeignRepository; }
        }

        /// <summary>
        /// Inserts a Card Balance Foreign in the database.
        /// </summary>
        /// <param name="ds">DataSession instance.</param>
        /// <param name="cardBalanceForeign"> Card Balance Foreign instance to be inserted. </param>
        public void InsertItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardBalanceForeign)
        {
            this.CardBalanceForeignRepository.Insert((IUnitOfWork)ds, cardBalanceForeign);
        }

        /// <summary>
        /// Updates a Card Balance Foreign in the database.
        /// </summary>
        /// <param name="ds">DataSession instance.</param>
        /// <param name="cardBalanceForeign">Card Balance Foreign instance to be updated.</param>
        public void UpdateItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardBalanceForeign)
        {
            this.CardBalanceForeignRepository.Update((IUnitOfWork)ds, cardBalanceForeign);
        }

        /// <summary>
        /// Deletes a Card Balance Foreign in the database.
        /// </summary>
        /// <param name="ds">DataSession instance.</param>
        /// <param name="cardbalanceForeign">Card Balance Foreign instance to be deleted.</param>
        public void DeleteItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardbalanceForeign)
        {
            this.CardBalanceForeignRepository.Delete((IUnitOfWork)ds, cardbalanceForeign);
        }

        /// <summary>
        /// Fetches all Card Balance Foreign transactions based on the card id.
        /// </summary>
        /// <param name="ds">DataSession instance.</param>
        /// <param name="cardId">Unique ID of card to filter testing.</param>
        /// <returns>Card Balance Foreign transactions.</returns>
        public IEnumerable<Huxley.Services.API.Entities.ISAPICardBalanceForeign> GetItemsByCardId(IDataSession ds, int cardId)
        {
            // ToList runs the query now, so the results stay usable after the session that
            // produced them is disposed.
            return this.CardBalanceForeignRepository.GetItemByCardId((IUnitOfWork)ds, cardId).ToList();
        }

        /// <summary>
        /// Returns the unique card balance foreign item that matches the given card id and currency code.
        /// </summary>
        /// <param name="ds">A data session.</param>
        /// <param name="currencyId">The currency identifier of the card balance foreign being target.</param>
        /// <param name="cardId">The card identifier of the card balance foreign being target.</param>
        /// <returns>A card balance foreign item that matches the given card identifier and currency code</returns>
        public Huxley.Services.API.Entities.ISAPICardBalanceForeign GetOrCreateItemByCardIdAndCurrencyId(IDataSession ds, int currencyId, int cardId)
        {
            // The service takes (currencyId, cardId) but the repository takes (cardId,
            // currencyId); the arguments are swapped here on purpose, so keep this order when
            // editing.
            return this.CardBalanceForeignRepository.GetOrCreateItemByCardIdAndCurrencyId((IUnitOfWork)ds, cardId, currencyId);
        }

        /// <summary>
        /// Returns the unique card balance foreign item that matches the given card id and currency code.
        /// </summary>
        /// <param name="currencyId">The currency identifier of the card balance foreign being target.</param>
        /// <param name="cardId">The card identifier of the card balance foreign being target.</param>
        /// <returns>A card balance foreign item that matches the given card identifier and currency code</returns>
        public ICardBalanceForeign GetOrCreateItemByCardIdAndCurrencyId(int currencyId, int cardId)
        {
            // This session is disposed without SubmitChanges, so an item created here is never
            // submitted through it.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                return this.GetOrCreateItemByCardIdAndCurrencyId(ds, currencyId, cardId);
            }
        }

        /// <summary>
        /// Fetches all of the Card Balance Foreign transactions based on the card id.
        /// </summary>
        /// <param name="cardId">Unique ID of card to filter testing.</param>
        /// <returns>Card Balance Foreign transactions.</returns>
        public IEnumerable<ICardBalanceForeign> GetItemsByCardId(int cardId)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                // The inner overload has already materialised the list, so disposing the session
                // afterwards does not break enumeration.
                return this.GetItemsByCardId(ds, cardId);
            }
        }

        /// <summary>
        /// Created a new ISAPICardBalanceForeign Item, populated with the specified Card and CurrencyId.
        /// </summary>
        /// <param name="cardId">The Card Id.</param>
        /// <param name="currencyId">The Currency Id.</param>
        /// <returns>The newly instantiated ISAPICardBalanceForeign instance.</returns>
        public Huxley.Services.API.Entities.ISAPICardBalanceForeign GetNewItem(int cardId, int currencyId)
        {
            // The service takes (cardId, currencyId) but the repository takes (currencyId,
            // cardId); the swap is deliberate. Note that this order is the reverse of
            // GetOrCreateItemByCardIdAndCurrencyId.
            return this.CardBalanceForeignRepository.GetNewItem(currencyId, cardId);
        }

        private Huxley.Services.API.Validation.ISAPIValidationService _validationService;

        private Huxley.Services.API.Validation.ISAPIValidationService ValidationService
        {
            get
            {
                if (_validationService == null)
                {
                    // The validation service is created on first use and cached on this instance.
                    // The check is not synchronised.
                    _validationService = (Huxley.Services.API.Validation.ISAPIValidationService)(CompanyFile.Application.CreateService<Huxley.API.Services.Validation.IValidationService>(CompanyFile));
                }

                return _validationService;
            }
        }

        /// <summary>
        /// Validates an entity against configured Rules.
        /// </summary>
        /// <param name="entity">Object to validate.</param>
        /// <returns>
        /// The results of the validation encapsulated in <see cref="IValidationResult"/> objects.
        /// </returns>
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ValidationService.Validate(entity);
        }

        /// <summary>
        /// Validates an entity against configured Rules.
        /// </summary>
        /// <param name="entity">Object to validate.</param>
        /// <param name="propertyName">PropertyName to validate explicitly.</param>
        /// <returns>
        /// The results of the validation encapsulated in <see cref="IValidationResult"/> objects.
        /// </returns>        
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ValidationService.Validate(entity, propertyName);
        }

        /// <summary>
        /// Gets the validation rules that apply to this type. 
        /// </summary>
        /// <param name="t">The type being validated. Note that the object itself does not have to be an instance of type T.</param>
        /// <returns>
        /// A list of rule descriptors that apply.
        /// </returns>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ValidationService.GetValidationRules(t);
        }

        /// <summary>
        /// Validates an entity against configured Rules for particular properties only.
        /// </summary>
        /// <param name="entity">Object to validate.</param>
        /// <param name="propertyNames">PropertyName to validate explicitly.</param>
        /// <returns>
        /// The results of the validation encapsulated in <see cref="IValidationResult"/> objects.
        /// </returns>        
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            // Properties are validated one at a time and their results concatenated; an empty
            // propertyNames gives an empty result.
            var results = new List<IValidationResult>();
            foreach (string propertyName in propertyNames)
            {
                results.AddRange(Validate(entity, propertyName));
            }

            return results;
        }
    }
}
