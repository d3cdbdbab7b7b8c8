/*
 * Declares reads of accounting properties from a data context and writes of them through a unit of
 * work.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    public interface IAccountingPropertiesRepository
    {
        IAccountingProperties GetAccountingProperties(IDataContext dataContext);

        /// <summary>
        /// lastRolloverDate is nullable, so it may be passed as null.
        /// </summary>
        void UpdateAccountingProperties(IUnitOfWork uow, DateTime convertDate, int lastFiscalMonth, int currentFiscalYear, DateTime? lastRolloverDate);
    }
}
