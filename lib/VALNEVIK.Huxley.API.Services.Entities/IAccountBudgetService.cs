/*
 * Service contract for account budgets that adds two date-range queries and a per-account budget
 * check returning bool.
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
    public interface IAccountBudgetService : IBusinessObjectService<IAccountBudget>
    {
        /// <summary>
        /// Each range is given as four separate ints, year and month for the start and then for the
        /// end, rather than as dates.
        /// </summary>
        IEnumerable<IAccountBudget> GetAllProfitAndLossItemsByDateRange(int yearFrom, int monthFrom, int yearTo, int monthTo);

        IEnumerable<IAccountBudget> GetAllBalanceSheetItemsByDateRange(int yearFrom, int monthFrom, int yearTo, int monthTo);

        bool HasNonZeroBudget(int accountId);
    }
}
