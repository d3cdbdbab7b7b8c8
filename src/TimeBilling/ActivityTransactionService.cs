/*
 * Serves time billing activity transactions and keeps the per-activity, per-fiscal-year task
 * registers in step with them. Each register record holds monthly slots of cost of sales, sales
 * and units. UpdateActivityHistory and DeleteActivityInformation group a transaction's lines by
 * activity and sum them. They map the transaction date to a fiscal year and a slot with
 * GetHistoryMonthIndex, then add or subtract those totals through the registers service.
 * UpdateItem runs the history adjustment before updating the transaction, and deletion subtracts
 * the item's totals in OnBeforeItemDelete. The remaining members authorize and then hand off to
 * the repository, the sale event repository or the validation service.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Core.Validation;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Core.Framework.Core;
using VALNEVIK.Huxley.Resources;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.Utilities.Extentions;
using VALNEVIK.Huxley.ValidationFramework.APIValidation.Core;
using VALNEVIK.Huxley.ValidationFramework.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;

namespace VALNEVIK.Huxley.Services.TimeBilling
{
    /// <summary>
    /// Reaches data through CompanyFile and the base Repository, which members cast to
    /// IActivityTransactionRepository for operations the base service does not expose. The lookup
    /// and factory members call Authorize before reading from a repository.
    /// </summary>
    [RegisterProfiledType(typeof(IActivityTransactionService))]
    [EndpointContract(typeof(IIntActivityTransactionService))]
    public class ActivityTransactionService : BusinessObjectService<IActivityTransaction, ISAPIActivityTransaction>, ISAPIActivityTransactionService
    {
        /// <summary>
        /// The company file is handed to the base service, which exposes it as CompanyFile for the
        /// register, sale event and validation services used below.
        /// </summary>
        public ActivityTransactionService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Method for finding and updating fiscal year history.         
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="item"></param>
        /// <param name="Id"></param>
        /// <param name="isReversal"></param>
        public void UpdateHistory(IDataSession ds, IActivityTransaction item, int Id, bool isReversal)
        {
            // Lets callers adjust the registers outside the update path, for example with
            // isReversal set. Id names the stored transaction to compare against; a value that
            // IsNew() accepts makes the item's totals be added in full.
            UpdateActivityHistory(ds, item, Id, isReversal);
        }

        /// <summary>
        /// Called when activity transaction is updated       
        /// </summary>
        /// <param name="ds">Data session used to access the service</param>
        /// <param name="item">Activity transaction item for updating</param>      
        /// <returns>ActivityTransaction object updated</returns>
        public override IActivityTransaction UpdateItem(IDataSession ds, IActivityTransaction item)
        {
            // History is adjusted first, against the stored copy of the transaction, so only the
            // change reaches the registers. The transaction is then updated.
            UpdateActivityHistory(ds, item, item.Id, false);
            OnUpdateItem(ds, item);
            return item;
        }

        ///<summary>
        ///Called by DeleteItem() before deleting an item. Calls DeleteActivityInformation() for deleting        
        ///variables used for managing historic data of a TimeBilling Activity
        ///</summary>
        /// <param name="ds">Date session</param>
        ///<param name="itemToDelete">Item to delete</param>
        protected override void OnBeforeItemDelete(IDataSession ds, IActivityTransaction itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);
            // Base handling runs first. Then the item's summed line totals are taken out of the
            // register slot for its fiscal year and month, before the item itself is deleted.
            DeleteActivityInformation(ds, itemToDelete);
        }

        /// <summary>
        ///  Method to get the transactions in a new unit of work
        /// </summary>
        /// <param name="eventId">EventId of the transaction</param>
        /// <returns>List of transactions</returns>
        public IEnumerable<IActivityTransaction> GetTransactionsByEventId(int eventId)
        {
            // The overload materializes its result with ToList, so the list is complete before the
            // unit of work is disposed at the end of the using block. Cast then only retypes the
            // elements.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetTransactionsByEventId(unitOfWork, eventId).Cast<IActivityTransaction>();
            }
        }

        /// <summary>
        /// Get List of all ActivityTransaction items
        /// </summary>
        /// <param name="ds">Data Session</param>
        /// <param name="eventId">EventId</param>
        /// <returns>IEnumerable of ISAPIActivityTransaction with details of transaction</returns>
        public IEnumerable<ISAPIActivityTransaction> GetTransactionsByEventId(IDataSession ds, int eventId)
        {
            // Only the transaction of the given event is returned. A transaction does not record
            // its event: the sale event holds the id of its activity transaction.
            Authorize();
            // If no sale event exists for eventId, the null-conditional leaves
            // activityTransactionId null rather than throwing, and the filter below compares each
            // Id against that null.
            var activityTransactionId = CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>().GetItemById((IUnitOfWork)ds, eventId)?.ActivityTransactionId;
            // The filter runs in memory over the transactions the repository returns. ToList fixes
            // the result while the session is still open.
            return CompanyFile.RepositoryFactory.GetRepository<ISAPIActivityTransaction>()
                              .GetAllItemsE((IUnitOfWork)ds)
                              .Where(trans => trans.Id == activityTransactionId)
                              .ToList();
        }

        /// <summary>
        /// Get new ActivityTransaction object with lines
        /// </summary>
        /// <param name="lines">ActivityTransactionLine</param>
        /// <returns>ActivityTransaction object</returns>
        public IActivityTransaction GetNewItem(IEnumerable<IActivityTransactionLine> lines)
        {
            Authorize();
            return ((IActivityTransactionRepository)this.Repository).GetNewItem();
        }

        public IActivityTransactionLine GetNewLine(int activityId, decimal units, decimal sales, decimal costOfSales)
        {
            Authorize();
            // The repository builds the line from the activity id and the three amounts. The
            // amounts are only grouped and summed later, when the line reaches
            // UpdateActivityHistory through a transaction's Lines.
            return ((IActivityTransactionRepository)this.Repository).GetNewLine(activityId, units, sales, costOfSales);
        }
        /// <summary>
        /// Check if an TARegister references an Activity
        /// </summary>
        /// <param name="activityId">ActivityId</param>
        /// <returns>True if references else false</returns>
        public bool IsActivityReferenced(int activityId)
        {
            Authorize();
            // The overload authorizes again and queries the repository inside this fresh unit of
            // work, which is disposed once the bool is returned.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return IsActivityReferenced(unitOfWork, activityId);
            }
        }
        /// <summary>
        /// Adds the three amounts, in place, into the slot at zero-based monthIndex, so negative
        /// arguments subtract. Callers pass a one-based fiscal slot minus one. The slot is found by
        /// enumeration order, so Registers must list months in the fiscal order that ApplyMonth
        /// assumes. The same object is returned.
        /// </summary>
        private ITimeBillingTaskRegisters UpdateActivityHistoryRegisters(ITimeBillingTaskRegisters activityHistory, int monthIndex, decimal costOfSales, decimal sales, decimal units)
        {
            activityHistory.Registers.ElementAt(monthIndex).CostOfSales += costOfSales;
            activityHistory.Registers.ElementAt(monthIndex).Sales += sales;
            activityHistory.Registers.ElementAt(monthIndex).Units += units;
            return activityHistory;
        }

        /// <summary>
        /// This method updates TimeBilling Activity History in TimeBillingTaskRegisters
        /// </summary>            
        /// <param name="ds">Data session</param>
        /// <param name="item">item</param>
        /// <param name="oldActivityTransactionId">The id of the Deleted Activity transaction</param>
        /// <param name="isReversal">Is Reversal flag</param>
        private void UpdateActivityHistory(IDataSession ds, IActivityTransaction item, int oldActivityTransactionId, bool isReversal)
        {
            // The registers service is created for this company file. It reads and writes one
            // register record per fiscal year and activity, keyed by TimeBillingTaskRegistersKey.
            var timeBillingRegistersService = ((ICompanyFile)this.CompanyFile).Application.CreateService<ISAPITimeBillingTaskRegistersService>
                                       ((ICompanyFile)this.CompanyFile);

            var lastFiscalMonth = ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth;
            // With lastFiscalMonth = 6, a transaction in month 8 maps to slot 2 and one in month 3
            // maps to slot 9.
            var selectedMonth = GetHistoryMonthIndex(lastFiscalMonth, item.ActivityTransactionDate.Value.Month);
            var selectedFiscalYear = item.ActivityTransactionDate.Value.Year;
            // Months after the fiscal year end belong to the fiscal year that finishes in the next
            // calendar year. With lastFiscalMonth = 6, month 8 of year Y counts as fiscal year Y +
            // 1, while month 3 of year Y stays in Y.
            if (item.ActivityTransactionDate.Value.Month > ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth)
            {
                selectedFiscalYear = selectedFiscalYear + 1;
            }
            // Lines are summed per ActivityId, so each activity's register is read and written
            // once per call. Sum over nullable decimals skips nulls and returns 0 rather than
            // null, so the totals always hold a value for the .Value reads below.
            var linesGroupedByActivity = item.Lines.OfType<IActivityTransactionLine>()
               .GroupBy(line => line.ActivityId, (newKey, lines) => new
               {
                   Key = newKey,
                   TotalCostOfSaleAmount = lines.Sum(l => l.CostOfSaleAmount),
                   TotalAmount = lines.Sum(l => l.SalesAmount),
                   TotalBillUnits = lines.Sum(l => l.BillUnits)
               });
            // With no stored transaction to compare against, each activity's totals are added in
            // full to its slot in the item's fiscal year.
            if (oldActivityTransactionId.IsNew())
            {
                foreach (var line in linesGroupedByActivity)
                {
                    var activityHistory = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds, new TimeBillingTaskRegistersKey(
                                                                              selectedFiscalYear, line.Key.Value)));
                    if (activityHistory != null)
                    {
                        activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonth - 1, line.TotalCostOfSaleAmount.Value, line.TotalAmount.Value,
                                                                        line.TotalBillUnits.Value);
                        // GetItemByKey can hand back a record flagged IsNew, which must be
                        // inserted rather than updated. The same insert-or-update choice follows
                        // every register change below.
                        if (activityHistory.IsNew)
                        {
                            timeBillingRegistersService.InsertItem(activityHistory);
                        }
                        else
                        {
                            timeBillingRegistersService.UpdateItem(activityHistory);
                        }
                    }
                }
            }
            else
            {
                // The stored copy of the transaction, read by its id, supplies the old totals and
                // the old date that the changes are measured against.
                var existingActivityTransaction = GetItemById(oldActivityTransactionId);
                var deletedLinesGroupByActivity = existingActivityTransaction.Lines.OfType<IActivityTransactionLine>()
                                    .GroupBy(line => line.ActivityId, (newKey, lines) => new
                                    {
                                        Key = newKey,
                                        TotalCostOfSaleAmount = lines.Sum(l => l.CostOfSaleAmount),
                                        TotalAmount = lines.Sum(l => l.SalesAmount),
                                        TotalBillUnits = lines.Sum(l => l.BillUnits)
                                    });
                var fiscalMonthPrev = ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth;
                // The old slot and fiscal year are derived the same way from the stored date,
                // because an edit can move the transaction to another month or fiscal year.
                var selectedMonthPrev = GetHistoryMonthIndex(fiscalMonthPrev, existingActivityTransaction.ActivityTransactionDate.Value.Month);
                var selectedFiscalYearPrev = existingActivityTransaction.ActivityTransactionDate.Value.Year;
                if (existingActivityTransaction.ActivityTransactionDate.Value.Month > ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth)
                {
                    selectedFiscalYearPrev = selectedFiscalYearPrev + 1;
                }

                // Three cases follow. With the same calendar month and year, only the difference
                // goes into one slot. With a different fiscal year, old amounts leave the old
                // year's record and new amounts enter the new one. With a different month in the
                // same fiscal year, both slots sit on one record.
                if ((existingActivityTransaction.ActivityTransactionDate.Value.Month == item.ActivityTransactionDate.Value.Month) &&
                        (existingActivityTransaction.ActivityTransactionDate.Value.Year == item.ActivityTransactionDate.Value.Year))
                {
                    foreach (var line in linesGroupedByActivity)
                    {
                        var activityHistory = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds, new TimeBillingTaskRegistersKey(selectedFiscalYear, line.Key.Value)));
                        decimal amt = 0;
                        decimal sales = 0;
                        decimal units = 0;
                        // Group keys are distinct, so at most one old group matches, and break
                        // stops after it. An activity new to the transaction keeps zeros here, so
                        // its full totals are added.
                        foreach (
                             var activity in
                                 deletedLinesGroupByActivity.Where(activity => line.Key == activity.Key))
                        {
                            amt = activity.TotalCostOfSaleAmount.Value;
                            sales = activity.TotalAmount.Value;
                            units = activity.TotalBillUnits.Value;
                            break;
                        }
                        if (activityHistory != null)
                        {
                            if (isReversal)
                            {
                                // A reversal takes the old amounts out and adds nothing new.
                                // Example: old sales of 100 put -100 into the slot.
                                activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonth - 1, -amt, -sales, -units);
                            }
                            else
                            {
                                // Otherwise only the change is posted. Example: old sales 100 and
                                // new sales 150 add 50; old 100 and new 60 add -40.
                                activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonth - 1, line.TotalCostOfSaleAmount.Value - amt, line.TotalAmount.Value - sales
                                                                        , line.TotalBillUnits.Value - units);
                            }

                            if (activityHistory.IsNew)
                            {
                                timeBillingRegistersService.InsertItem(activityHistory);
                            }
                            else
                            {
                                timeBillingRegistersService.UpdateItem(activityHistory);
                            }
                        }
                    }
                }
                else if (selectedFiscalYear != selectedFiscalYearPrev)
                {
                    // Outside a reversal, every old activity's totals are subtracted from its slot
                    // in the old fiscal year's record, before the new totals are posted to the new
                    // year.
                    if (!isReversal)
                    {
                        foreach (var line in deletedLinesGroupByActivity)
                        {
                            var activityHistoryDeleted = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds, new TimeBillingTaskRegistersKey(selectedFiscalYearPrev, line.Key.Value)));
                            activityHistoryDeleted = UpdateActivityHistoryRegisters(activityHistoryDeleted, selectedMonthPrev - 1, -(line.TotalCostOfSaleAmount.Value),
                                                                                                                    -(line.TotalAmount.Value), -(line.TotalBillUnits.Value));
                            if (activityHistoryDeleted.IsNew)
                            {
                                timeBillingRegistersService.InsertItem(activityHistoryDeleted);
                            }
                            else
                            {
                                timeBillingRegistersService.UpdateItem(activityHistoryDeleted);
                            }
                        }
                    }

                    // The new totals are added in full to the new fiscal year's records, since
                    // those records hold nothing from this transaction's old amounts to offset.
                    foreach (var line in linesGroupedByActivity)
                    {
                        var activityHistory = timeBillingRegistersService.GetItemByKey(ds, new TimeBillingTaskRegistersKey(
                                                                              selectedFiscalYear, line.Key.Value));
                        if (activityHistory != null)
                        {
                            activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonth - 1, line.TotalCostOfSaleAmount.Value, line.TotalAmount.Value,
                                                                            line.TotalBillUnits.Value);
                            if (activityHistory.IsNew)
                            {
                                timeBillingRegistersService.InsertItem(activityHistory);
                            }
                            else
                            {
                                timeBillingRegistersService.UpdateItem(activityHistory);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var line in linesGroupedByActivity)
                    {
                        var activityHistory = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds, new TimeBillingTaskRegistersKey(
                                                                              selectedFiscalYear, line.Key.Value)));
                        if (activityHistory != null)
                        {
                            if (!isReversal)
                            {
                                // The old amounts for this activity come off the old slot of the
                                // same record that the new amounts go onto, so one save covers
                                // both. Example: sales 100 in old slot 2 and 120 in new slot 5 put
                                // -100 into slot 2 and +120 into slot 5.
                                foreach (var activity in deletedLinesGroupByActivity)
                                {
                                    if (line.Key == activity.Key)
                                    {
                                        activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonthPrev - 1, -activity.TotalCostOfSaleAmount.Value, -activity.TotalAmount.Value,
                                                                                                                                -activity.TotalBillUnits.Value);
                                    }
                                }
                            }
                            // New totals are added in full here because the old ones were removed
                            // from their own slot above rather than netted against these.
                            activityHistory = UpdateActivityHistoryRegisters(activityHistory, selectedMonth - 1, line.TotalCostOfSaleAmount.Value, line.TotalAmount.Value,
                                                                      line.TotalBillUnits.Value);
                            if (activityHistory.IsNew)
                            {
                                timeBillingRegistersService.InsertItem(activityHistory);
                            }
                            else
                            {
                                timeBillingRegistersService.UpdateItem(activityHistory);
                            }
                        }
                    }
                }

                // Any activity that was on the stored transaction but is absent from the incoming
                // item would otherwise keep its old amounts. Those amounts are removed from the
                // old fiscal year and slot, unless a move to another fiscal year (not a reversal)
                // has already taken every old amount out above.
                foreach (var activity in deletedLinesGroupByActivity)
                {
                    // An old line group without an activity has no register key and is passed
                    // over.
                    if (activity.Key != null)
                    {
                        var activityHistoryDeleted = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds,
                                                                        new TimeBillingTaskRegistersKey(selectedFiscalYearPrev, (int)activity.Key)));
                        var result = false;
                        // result becomes true when the incoming item still has this activity. Such
                        // activities were already handled in the branches above.
                        foreach (var line in linesGroupedByActivity.Where(l => activity.Key == l.Key))
                        {
                            result = true;
                            break;
                        }

                        if (!result && (isReversal || selectedFiscalYear == selectedFiscalYearPrev))
                        {
                            activityHistoryDeleted = UpdateActivityHistoryRegisters(activityHistoryDeleted, selectedMonthPrev - 1, -(activity.TotalCostOfSaleAmount.Value),
                                                                                                                                        -(activity.TotalAmount.Value), -(activity.TotalBillUnits.Value));
                            if (activityHistoryDeleted.IsNew)
                            {
                                timeBillingRegistersService.InsertItem(activityHistoryDeleted);
                            }
                            else
                            {
                                timeBillingRegistersService.UpdateItem(activityHistoryDeleted);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method deletes TimeBilling Activity History in TimeBillingTaskRegisters
        /// </summary>            
        /// <param name="ds">Data session</param>
        /// <param name="item">item</param>
        private void DeleteActivityInformation(IDataSession ds, IActivityTransaction item)
        {
            var timeBillingRegistersService = ((ICompanyFile)this.CompanyFile).Application.CreateService<ISAPITimeBillingTaskRegistersService>
                                       ((ICompanyFile)this.CompanyFile);

            // Uses the same fiscal year and slot rules as UpdateActivityHistory, so a delete
            // undoes the amounts an earlier posting added, provided the item's date and lines are
            // the ones that were posted.
            var selectedMonth = GetHistoryMonthIndex(((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth,
                                item.ActivityTransactionDate.Value.Month);

            var selectedFiscalYear = item.ActivityTransactionDate.Value.Year;

            if (item.ActivityTransactionDate.Value.Month > ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth)
            {
                selectedFiscalYear = selectedFiscalYear + 1;
            }
            var linesGroupedByActivity = item.Lines.OfType<IActivityTransactionLine>()
                                .GroupBy(line => line.ActivityId, (newKey, lines) => new
                                                        {
                                                            Key = newKey,
                                                            TotalCostOfSaleAmount = lines.Sum(l => l.CostOfSaleAmount),
                                                            TotalAmount = lines.Sum(l => l.SalesAmount),
                                                            TotalBillUnits = lines.Sum(l => l.BillUnits)
                                                        });
            foreach (var line in linesGroupedByActivity)
            {
                var activityHistory = ApplyMonth(timeBillingRegistersService.GetItemByKey(ds,
                                      new TimeBillingTaskRegistersKey(selectedFiscalYear, line.Key.Value)));
                if (activityHistory != null)
                {
                    // Subtracting the per-activity sums undoes what this transaction added.
                    // Example: two lines for one activity with sales 40 and 60 remove 100 from
                    // that activity's slot.
                    activityHistory.Registers.ElementAt(selectedMonth - 1).CostOfSales -= line.TotalCostOfSaleAmount.Value;
                    activityHistory.Registers.ElementAt(selectedMonth - 1).Sales -= line.TotalAmount.Value;
                    activityHistory.Registers.ElementAt(selectedMonth - 1).Units -= line.TotalBillUnits.Value;
                    timeBillingRegistersService.UpdateItem(activityHistory);
                }
            }
        }

        /// <summary>
        /// Get the history index based on last fiscal month 
        /// </summary>
        /// <param name="lastFiscalMonth">lastFiscalMonth</param>
        /// <param name="selectedMonth">selectedMonth</param>
        /// <returns>int monthIndex</returns>
        private int GetHistoryMonthIndex(int lastFiscalMonth, int selectedMonth)
        {
            // Maps a calendar month to a one-based fiscal slot: the month after lastFiscalMonth is
            // 1 and lastFiscalMonth itself is 12. The three branches cover every pair of values,
            // so the starting value of 1 is always replaced.
            int monthIndex = 1;
            int monthsInYear = 12;
            if (selectedMonth == lastFiscalMonth)
            {
                monthIndex = monthsInYear;
            }
            else if (selectedMonth < lastFiscalMonth)
            {
                // With lastFiscalMonth = 6, month 3 gives 12 + (3 - 6) = 9. With lastFiscalMonth =
                // 12, month 1 gives 12 + (1 - 12) = 1.
                monthIndex = monthsInYear + (selectedMonth - lastFiscalMonth);
            }
            else if (selectedMonth > lastFiscalMonth)
            {
                // With lastFiscalMonth = 6, month 7 gives 1 and month 11 gives 5.
                monthIndex = (selectedMonth - lastFiscalMonth);
            }
            return monthIndex;
        }

        /// <summary>
        /// Calculate the fiscal month for the given timebilling register based on the last fiscal month.
        /// </summary>
        /// <param name="timeBillingRegisters">ITimeBillingTaskRegisters timeBillingRegisters</param>
        /// <returns>ITimeBillingTaskRegisters timeBillingRegisters with month number</returns>
        private ITimeBillingTaskRegisters ApplyMonth(ITimeBillingTaskRegisters timeBillingRegisters)
        {
            // month starts at 0 only as a marker for the first register, which then takes
            // lastFiscalPeriod.
            var month = 0;
            // Tags each register with its calendar month, in order, starting with the month after
            // lastFiscalMonth and wrapping past 12. With lastFiscalMonth = 6, the first register
            // gets 7, the sixth gets 12 and the seventh gets 1. This tagging matches the slot
            // numbering used by GetHistoryMonthIndex.
            var lastFiscalPeriod = ((ICompanyFile)this.CompanyFile).AccountingProperties.LastFiscalMonth + 1;
            // Each register's Month is set in place on the record passed in, and that same record
            // is returned so the call can wrap GetItemByKey directly.
            foreach (var timeBillingRegister in timeBillingRegisters.Registers)
            {
                if (month.Equals(0))
                {
                    month = lastFiscalPeriod;
                }
                // With lastFiscalMonth = 12, lastFiscalPeriod is 13, so the first register becomes
                // month 1 at once.
                if (month >= 13)
                {
                    timeBillingRegister.Month = month - 12;
                }
                else
                {
                    timeBillingRegister.Month = month;

                }
                month = month + 1;
            }
            return timeBillingRegisters;
        }
        /// <summary>
        /// Check if an TARegister references an Activity
        /// </summary>
        /// <param name="ds">IDataSession</param>
        /// <param name="activityId">ActivityId</param>
        /// <returns>True if references else false</returns>
        public bool IsActivityReferenced(IDataSession ds, Int32 activityId)
        {
            Authorize();
            // Runs in the caller's data session, unlike the overload without one, which opens its
            // own unit of work.
            return ((IActivityTransactionRepository)this.Repository).IsActivityReferenced(ds, activityId);
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            // The created service is cast to ISAPIValidationService because
            // GetInterfaceValidationRules is reached through that interface. The rules returned
            // are those for the given type t.
            var service = (ISAPIValidationService)((ICompanyFile)this.CompanyFile).Application.CreateService<IValidationService>
                    ((ICompanyFile)this.CompanyFile);

            return service.GetInterfaceValidationRules(t);
        }
    }
}
