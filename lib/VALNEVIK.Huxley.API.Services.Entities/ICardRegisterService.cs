/*
 * Service contract for card register records that adds a query by card id, an operation taking a
 * card id and items, and a factory taking a CardRegisterKey.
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
    public interface ICardRegisterService : IBusinessObjectService<ICardRegister>
    {
        IEnumerable<ICardRegister> GetItemsByCardId(int cardId);

        IEnumerable<ICardRegister> SetCardOnNewItems(int cardId, IEnumerable<ICardRegister> items);

        ICardRegister GetNewItem(CardRegisterKey key);
    }
}
