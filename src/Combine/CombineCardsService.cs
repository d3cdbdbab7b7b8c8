namespace VALNEVIK.Huxley.Services.Combine
{
    using Huxley.BusinessLayer.Framework.Core;
    using Huxley.API.Configuration;
    using Huxley.API.Core;
    using Huxley.API.Core.Validation;
    using Huxley.API.Entities;
    using Huxley.API.Services.Combine;
    using Huxley.API.Services.Core;
    using Huxley.BusinessLayer.Aspects;
    using Huxley.BusinessLayer.Core;
    using Huxley.BusinessLayer.Entities;
    using Huxley.BusinessLayer.Repositories;
    using Huxley.Services;
    using Huxley.Services.API.EntityServices;
    using Huxley.Services.Core;
    using Huxley.ServiceModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Service that combines two cards into one.
    /// </summary>
    [RegisterProfiledType(typeof(ICombineCardsService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    [Huxley.ServiceModel.EndpointContract(typeof(Huxley.API.Services.Combine.ICombineCardsService))]
    public class CombineCardsService : Huxley.Services.Core.Service, Huxley.Services.API.Combine.ISAPICombineCardsService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cf">Company File.</param>
        public CombineCardsService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Returns a new entity that implements the <see cref="ICardPair"/> interface.
        /// </summary>
        /// <returns>An instance of type <see cref="ICardPair"/></returns>
        public ICardPair GetNewCardPair()
        {
            return new CardPair();
        }

        /// <summary>
        /// Takes two existing cards and combines their information into the 
        /// primary card.Also, physically removes the secondary card.
        /// </summary>
        /// <param name="cardPair">An instance of a class that implements the <see cref="ICardPair"/>
        /// interface, that contains the IDs of the two cards to be combined.</param>        
        public void CombineCards(ICardPair cardPair)
        {
            // Validation runs before any data session is opened, so a card pair that fails
            // validation never touches the database.
            var validationResults = this.Validate(cardPair);

            // Only results with Error severity stop the combine; warnings and other severities are
            // allowed through. An empty result set means the pair proceeds.
            if (validationResults.Count(x => x.Severity == Severity.Error) > 0)
            {
                // The full result set, warnings included, is carried on the exception so the
                // caller sees every message.
                throw new Huxley.API.HuxleyValidationException(validationResults);
            }

            // perform the work in a transaction so it can be rolled back in the case of exceptions.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                // All changes made through ds stay pending until SubmitChanges; an exception
                // thrown here leaves the using block without submitting.
                CombineCards(ds, cardPair);
                ds.SubmitChanges();
            }
        }

        /// <summary>
        /// Takes two existing cards and combines their information into the 
        /// primary card.Also, physically removes the secondary card.
        /// </summary>
        /// <param name="ds">The data session.</param>
        /// <param name="cardPair">An instance of a class that implements the <see cref="ICardPair"/>
        /// interface, that contains the IDs of the two cards to be combined.</param>        
        public void CombineCards(IDataSession ds, ICardPair cardPair)
        {
            // Do things to the Purchases and Sales journals
            ISAPICardService cardService = (ISAPICardService)this.CompanyFile.Application.CreateService<Huxley.API.Services.Entities.ICardService>(this.CompanyFile);

            // The card service merges the journal data first, before the profile aspects run and
            // before the secondary card is deleted, so both cards still exist while their data is
            // moved.
            cardService.CombineCards(ds, cardPair);

            // try and resolve the Combine Cards und Return methods - the aspects should just handle updating the remaining cards.
            RepositoryFactory.ProcessAspect<ICombineCards>(
                                           CompanyFile.ProductProfile,
                                           (IUnitOfWork)ds,
                                           (_rep, _uow, _args) => _rep.CombineCards(_uow, _args[0] as ICardPair),
                                           cardPair);

            // remove the existing Card from the database.
            // The delete runs in ds, so it is committed or rolled back together with the other
            // changes made in ds when the caller submits it.
            cardService.DeleteItem(ds, cardPair.SecondaryCardId);
        }

        private Huxley.Services.API.Validation.ISAPIValidationService _validationService;

        private Huxley.Services.API.Validation.ISAPIValidationService ValidationService
        {
            get
            {
                if (_validationService == null)
                {
                    // The validation service is created on first use and then reused for the life
                    // of this service instance. The check is not synchronised.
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
            // Results are collected per property in the order given; an empty propertyNames yields
            // an empty list, not a whole-entity validation.
            var results = new List<IValidationResult>();
            foreach (string propertyName in propertyNames)
            {
                results.AddRange(Validate(entity, propertyName));
            }

            return results;
        }
    }
}
