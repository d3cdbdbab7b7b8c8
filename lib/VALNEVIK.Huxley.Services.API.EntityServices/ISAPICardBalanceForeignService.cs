/*
 * Manages ISAPICardBalanceForeign records by card and currency in a data session. The entity type
 * is written with its namespace throughout.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPICardBalanceForeignService : ICardBalanceForeignService
    {
        void InsertItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardBalanceForeign);

        void UpdateItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardBalanceForeign);

        /// <summary>
        /// Delete takes the whole record rather than an id.
        /// </summary>
        void DeleteItem(IDataSession ds, Huxley.Services.API.Entities.ISAPICardBalanceForeign cardbalanceForeign);

        IEnumerable<Huxley.Services.API.Entities.ISAPICardBalanceForeign> GetItemsByCardId(IDataSession ds, int cardId);

        /// <summary>
        /// currencyId comes first and cardId second. Both are int, so swapped arguments still
        /// compile.
        /// </summary>
        Huxley.Services.API.Entities.ISAPICardBalanceForeign GetOrCreateItemByCardIdAndCurrencyId(IDataSession ds, int currencyId, int cardId);
    }
}
