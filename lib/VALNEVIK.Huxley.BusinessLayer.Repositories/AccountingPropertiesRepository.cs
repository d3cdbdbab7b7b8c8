/*
 * Reads and writes the company's accounting properties, using the row with the lowest RecordID
 * when there is more than one. Reading never fails on an empty table, and the update creates the
 * row when it is missing and submits at once.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.DataAccessLayer.Data;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The company file's one row of accounting properties; a file without the row reads as an unset row.
    /// </summary>
    public class AccountingPropertiesRepository : IAccountingPropertiesRepository
    {
        public IAccountingProperties GetAccountingProperties(IDataContext dataContext)
        {
            // The fallback row is new and is not added to the table, so changes to it are not
            // saved.
            return ((HuxleyDataContext)dataContext).GetTable<AccountingProperties>().OrderBy(p => p.RecordID).FirstOrDefault()
                   ?? new AccountingProperties();
        }

        public void UpdateAccountingProperties(IUnitOfWork uow, DateTime convertDate, int lastFiscalMonth, int currentFiscalYear, DateTime? lastRolloverDate)
        {
            var table = ((HuxleyDataContext)uow).GetTable<AccountingProperties>();
            var row = table.OrderBy(p => p.RecordID).FirstOrDefault();
            if (row == null)
            {
                // A row created here starts with 12 periods; the other fields are set below.
                row = new AccountingProperties { NumberPeriods = 12 };
                table.InsertOnSubmit(row);
            }
            row.ConvertDate = convertDate;
            row.LastFiscalMonth = lastFiscalMonth;
            row.CurrentFiscalYear = currentFiscalYear;
            row.LastRolloverDate = lastRolloverDate;
            // The change counter goes up on every update, including the first write of a new row.
            row.ChangeCtr++;
            uow.SubmitChanges();
        }
    }
}
