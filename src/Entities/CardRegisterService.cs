using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.CardRegister;
using VALNEVIK.Huxley.Core.Events;
using VALNEVIK.Huxley.Core.Observers;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Entities
{
	/// <summary>
	/// This class implements the CardRegister service.
	/// </summary>
	//Added reference for autogenerating CRUD.If this needs to be removed, Kindly remove the below line of code.
	[RegisterProfiledType(typeof(ICardRegisterService), ProductCode.Unspecified, ComplianceRegion.Unspecified)]
	[EndpointContract(typeof(IIntCardRegisterService))] 
	public class CardRegisterService : PeriodicValueService<ICardRegister, ISAPICardRegister, CardRegisterKey>, ISAPICardRegisterService
	{
		///<summary>
		/// Constructs the service.
		///</summary>
		public CardRegisterService(ICompanyFile cf)
			: base(cf)
		{
            // Repository is already set when this line runs, because base(cf) runs first. The cast
            // throws if the repository is not an ICardRegisterRepository.
            RetrieveStrategy = new CardRegisterBulkReadStrategy((ICardRegisterRepository)Repository);
		}

        /// <summary>
        /// Gets the Card Register items for the give Card Id
        /// </summary>
        /// <param name="cardId">The card Id for card register</param>
        /// <returns>Card Register Items</returns>
        public IEnumerable<ICardRegister> GetItemsByCardId(int cardId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList forces the query to finish while the unit of work is still open. A lazy
                // sequence returned past the using block would be enumerated after the unit of
                // work is disposed.
                return GetItemsByCardId((IDataSession)uow, cardId).ToList();
            }
        }

        /// <summary>
        /// Gets all the card registers that match the search criteria.
        /// </summary>
        /// <param name="ds"> The datasession. </param>
        /// <param name="cardId"> Card id.</param>
        /// <returns> The collection of items found. </returns>
        public IEnumerable<ICardRegister> GetItemsByCardId(IDataSession ds, int cardId)
        {
            var repo = (ICardRegisterRepository)this.Repository;
            return repo.GetItemByCardId((IUnitOfWork)ds, cardId);
        }

        /// <summary>
        /// Gets all the card registers that match the criterion.
        /// </summary>
        /// <param name="ds"> The datasession. </param>
        /// <param name="cardId"> Card id.</param>
        /// <param name="yearFrom"> Year.</param>
        /// <param name="monthFrom"> Month.</param>
        /// <param name="yearTo"> Year.</param>
        /// <param name="monthTo"> Month.</param>
        /// <returns> The collection of items found. </returns>
        public IEnumerable<ICardRegister> GetItemsByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo)
        {
            var repo = (ICardRegisterRepository)this.Repository;
            var query = new CardRegisterQuery();
            // Both criteria go into one query, so the results are limited to this card and to the
            // month range.
            query.Add(new CardIdCriterion(cardId));
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));
            return repo.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Gets the sum of card registers value that match the search criteria.
        /// </summary>
        /// <param name="ds"> The datasession. </param>
        /// <param name="cardId"> Card id.</param>
        /// <param name="yearFrom"> Year.</param>
        /// <param name="monthFrom"> Month.</param>
        /// <param name="yearTo"> Year.</param>
        /// <param name="monthTo"> Month.</param>
        /// <returns> The sum of the card registers value. </returns>
        public decimal GetTotalByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo)
        {
            var repo = (ICardRegisterRepository)this.Repository;
            var query = new CardRegisterQuery();
            query.Add(new CardIdCriterion(cardId));
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));
            // Summing decimals over an empty result gives 0, so a card with no registers in the
            // range totals 0 rather than failing.
            return repo.GetItems((IUnitOfWork)ds, query)
                .Cast<ICardRegister>()
                .Sum(a => a.Register.Value.Value);
        }

        /// <summary>
        /// Gets the sum of card registers local currency that match the search criteria.
        /// </summary>
        /// <param name="ds"> The datasession. </param>
        /// <param name="cardId"> Card id.</param>
        /// <param name="yearFrom"> Year.</param>
        /// <param name="monthFrom"> Month.</param>
        /// <param name="yearTo"> Year.</param>
        /// <param name="monthTo"> Month.</param>
        /// <returns> The sum of the card registers local currency. </returns>
        public decimal GetLocalCurrencyTotalByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo)
        {
            var repo = (ICardRegisterRepository)this.Repository;
            var query = new CardRegisterQuery();
            query.Add(new CardIdCriterion(cardId));
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));
            // The local currency total sums Activity rather than Value. Otherwise it uses the same
            // card and date filters as GetTotalByDateRange.
            return repo.GetItems((IUnitOfWork)ds, query)
                .Cast<ICardRegister>()
                .Sum(a => a.Register.Activity.Value);
        }

        /// <summary>
        /// The get item by key method.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The get item by key.
        /// </returns>
        public override ICardRegister GetItemByKey(ICardRegister item)
        {
            // The key is built from CardId, Year and Month, so the lookup ignores every other
            // field of the item. There is one register per card per month.
            return GetItemByKey(new CardRegisterKey(item.CardId, item.Year, item.Month));
        }

        /// <summary>
        /// Get Total Employee autoCard register 
        /// </summary>
        /// <param name="ds">Datasession on which we are operating.</param>
        /// <param name="cardId">Card id.</param>
        /// <returns>total of card registers.</returns>
        public decimal GetTotal(IDataSession ds, int cardId)
        {
            CardRegisterQuery query = new CardRegisterQuery();
            query.Add(new CardIdCriterion(cardId));
            // There is no date criterion here, so this sums the card's registers across every
            // period.
            return ((ICardRegisterRepository)Repository).GetItems((IUnitOfWork)ds, query)
                .Cast<ICardRegister>()
                .Sum(a => a.Register.Value.Value);
        }

        /// <summary>
        /// Get Total Employee autoCard register local current
        /// </summary>
        /// <param name="ds">Datasession on which we are operating.</param>
        /// <param name="cardId">Card id.</param>
        /// <returns>total of card registers.</returns>
        public decimal GetLocalCurrencyTotal(IDataSession ds, int cardId)
        {
            CardRegisterQuery query = new CardRegisterQuery();
            query.Add(new CardIdCriterion(cardId));
            // This is the Activity counterpart of GetTotal and also covers every period. An empty
            // result gives 0.
            return ((ICardRegisterRepository)Repository)
                .GetItems((IUnitOfWork)ds, query).Cast<ICardRegister>()
                .Sum(a => a.Register.Activity.Value);
        }

        #region private methods

        private void SetCardOnNewItem(int cardId, ICardRegister item)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            // Only items not yet saved may be attached to a card. An existing item is rejected
            // even if its card id already equals cardId.
            if (!item.IsNew)
            {
                results.Add(new ValidationResult()
                {
                    BusinessObject = item,
                    Code = ValidationCodes.CardRegisterCannotAddOldCard,
                    Severity = Huxley.API.Core.Validation.Severity.Error
                });
            }
            else
            {
                // A new item may already carry a card id, but only if it equals cardId. An unset
                // card id is simply overwritten.
                if (!item.CardId.IsNew() && item.CardId != cardId)
                {
                    results.Add(new ValidationResult()
                    {
                        BusinessObject = item,
                        Code = ValidationCodes.CardRegisterCannotHaveDifferentCardOnNew,
                        Severity = Huxley.API.Core.Validation.Severity.Error
                    });
                }
            }
            // At most one result can be added per item, so an item whose checks fail is thrown out
            // with its card id unchanged.
            if (results.Any())
            {
                throw new HuxleyValidationException(results);
            }
            else
            {
                ((ISAPICardRegister)item).CardId = cardId;
            }
        }

        /// <summary>
        /// Sets the Card Id on the items to be taken up for new creation
        /// </summary>
        /// <param name="items">The items for set the Card on </param>
        /// <returns>Card Register collection with Card Id</returns>
        public IEnumerable<ICardRegister> SetCardOnNewItems(int cardId, IEnumerable<ICardRegister> items)
        {
            // Items are changed in place, one at a time. If a later item fails validation, the
            // earlier ones already carry cardId, and the exception leaves them that way.
            foreach (ICardRegister item in items)
            {
                SetCardOnNewItem(cardId, item);
            }
            // This returns the same sequence that was passed in, not a copy. A lazily produced
            // sequence would be produced again by the caller.
            return items;
        }

        #endregion

        /// <summary>
        /// Gets a card register.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The get new item.
        /// </returns>
        public ICardRegister GetNewItem(CardRegisterKey key)
        {
            return ((ICardRegisterRepository)Repository).GetNewItem(key);
        }
    }
}
