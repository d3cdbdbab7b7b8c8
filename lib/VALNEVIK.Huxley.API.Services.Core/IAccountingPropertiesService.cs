/*
 * Reads and updates a company file's accounting properties; the last rollover date is optional and
 * defaults to null.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface IAccountingPropertiesService : IService
    {
        IAccountingProperties GetAccountingProperties();

        void UpdateAccountingProperties(DateTime convertDate, int lastFiscalMonth, int currentFiscalYear, DateTime? lastRolloverDate = null);
    }
}
