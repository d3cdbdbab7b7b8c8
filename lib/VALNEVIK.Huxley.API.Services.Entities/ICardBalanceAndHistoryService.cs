/*
 * Service contract for card balance and history, built on IService rather than
 * IBusinessObjectService, so it declares its own validation and rule descriptor methods.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface ICardBalanceAndHistoryService : IService
    {
        IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t);

        IEnumerable<IValidationResult> Validate(object entity);

        IEnumerable<IValidationResult> Validate(object entity, string propertyName);

        IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames);

        IEnumerable<ICardBalanceAndHistory> GetAllItems();

        /// <summary>
        /// CreateItem takes only a card id and returns nothing, so a caller that wants the item
        /// must fetch it with a separate lookup such as GetItemByCardId.
        /// </summary>
        void CreateItem(int cardId);

        ICardBalanceAndHistory GetItemByCardId(int cardId);

        ISAPICardBalanceForeign GetCardBalanceForeignByCardIdAndCurrencyId(int cardId, int foreignCurrencyId);

        List<ISAPICardBalanceForeign> GetCardBalanceForeignByCardId(int cardId);

        ISAPICardBalanceAndHistory GetCardBalanceByCardId(int cardId);
    }
}
