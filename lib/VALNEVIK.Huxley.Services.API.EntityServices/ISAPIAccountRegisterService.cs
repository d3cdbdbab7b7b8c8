/*
 * Declares account register queries, totals and upkeep for IAccountRegister, each taking an
 * IDataSession first so that reads and writes share the caller's session.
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
    public interface ISAPIAccountRegisterService : IIntAccountRegisterService, ISAPIBusinessObjectService<IAccountRegister>
    {
        IEnumerable<IAccountRegister> GetItemsByAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// Date ranges are passed as separate int years and months for the start and end, not as
        /// DateTime values.
        /// </summary>
        IEnumerable<IAccountRegister> GetItemsByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo);

        decimal GetActivityTotalByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo);

        decimal GetLocalCurrencyActivityTotalByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo);

        decimal GetActivityAdjustmentTotal(IDataSession ds, int accountId);

        decimal GetValueTotal(IDataSession ds, int accountId);

        decimal GetLocalCurrencyActivityTotal(IDataSession ds, int accountId);

        /// <summary>
        /// This overload takes many account ids and a year/month range and returns a dictionary
        /// keyed by int. The single-account overload above takes one id and no range.
        /// </summary>
        IDictionary<int, decimal> GetActivityAdjustmentTotal(IDataSession ds, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo);

        IDictionary<int, decimal> GetAdjustmentTotal(IDataSession ds, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo);

        /// <summary>
        /// Takes one DateTime cut-off, not the year/month pairs that the query methods use.
        /// </summary>
        void RecalculateAccountRegisterHeader(IDataSession ds, DateTime asOfDate);

        bool IsAccountRegisterTotalZero(IDataSession ds, int accountId);

        void CreateFutureEarningsAccountRegisters(IDataSession ds);

        /// <summary>
        /// performValidation defaults to true, so a caller skips validation only by passing false.
        /// </summary>
        void Update(IDataSession ds, IEnumerable<IAccountRegister> items, bool performValidation = true);
    }
}
