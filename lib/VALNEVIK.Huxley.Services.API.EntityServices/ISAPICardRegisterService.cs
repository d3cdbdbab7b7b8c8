/*
 * Declares card register reads and totals, by card and by a range of years and months. There are
 * two GetItemByKey overloads: one takes only a CardRegisterKey and one also takes the data
 * session.
 */
using VALNEVIK.Huxley.API.Enums;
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
    public interface ISAPICardRegisterService : IIntCardRegisterService, ISAPIBusinessObjectService<ICardRegister>
    {
        /// <summary>The card's register of the month (a new one when the card has none yet).</summary>
        ICardRegister GetItemByKey(CardRegisterKey key);

        /// <summary>
        /// Takes no data session and returns an ICardRegister, like the GetItemByKey overload that
        /// takes only the key.
        /// </summary>
        ICardRegister Update(ICardRegister item);

        IEnumerable<ICardRegister> GetItemsByCardId(IDataSession ds, int cardId);

        /// <summary>
        /// Months are MonthsOfYear enum values and years are ints, unlike the account register
        /// service, which takes months as ints.
        /// </summary>
        IEnumerable<ICardRegister> GetItemsByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo);

        decimal GetTotalByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo);

        decimal GetLocalCurrencyTotalByDateRange(IDataSession ds, int cardId, int yearFrom, MonthsOfYear monthFrom, int yearTo, MonthsOfYear monthTo);

        /// <summary>
        /// GetTotal and GetLocalCurrencyTotal take only a card id and no date range.
        /// </summary>
        decimal GetTotal(IDataSession ds, int cardId);

        decimal GetLocalCurrencyTotal(IDataSession ds, int cardId);

        /// <summary>The card's register of the month, read in the data session.</summary>
        ICardRegister GetItemByKey(IDataSession ds, CardRegisterKey key);
    }
}
