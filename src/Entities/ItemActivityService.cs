/*
 * Keeps per-item, per-financial-year activity records that hold amounts and quantities by period
 * together with an opening balance and opening quantity. The lookup methods call Authorize and
 * then pass the data session, cast to a unit of work, to the item activity repository.
 * SetItemActivity turns a date into a financial year and period and adds to that period's slot. It
 * does this in the existing record or in a new one, and for a new record it also backfills empty
 * records for earlier years. It then refreshes opening balances through UpdateBeginingBalance.
 * Delete validation reports nonzero totals, and validation rules come from the company file's
 * validation service.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The Sales API ItemActivityService 
    /// </summary>
    [RegisterProfiledType(typeof(IItemActivityService), ProductCode.Any, ComplianceRegion.Any)]
    [EndpointContract(typeof(IIntItemActivityService))]
    public class ItemActivityService : BusinessObjectService<IItemActivity, ISAPIItemActivity>, ISAPIItemActivityService
    {
        public ItemActivityService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <inheritdoc />

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IItemActivity itemToDelete)
        {
            // Both checks run on their own, so a record with a nonzero amount and a nonzero
            // quantity yields two results, and a record with both totals at zero yields an empty
            // list.
            List<IValidationResult> validationResults = new List<IValidationResult>();
            // The cast assumes the item also implements ISAPIItemActivity; if it does not, an
            // InvalidCastException is thrown.
            ISAPIItemActivity itemActivity = (ISAPIItemActivity)itemToDelete;
            if (itemActivity.TotalAmount != Decimal.Zero)
            {
                validationResults.Add(new ValidationResult()
                {
                    BusinessObject = itemActivity,
                    Code = ValidationCodes.ItemActivityWithActivityOnFile
                });
            }
            if (itemActivity.TotalQuantity != Decimal.Zero)
            {
                validationResults.Add(new ValidationResult()
                {
                    BusinessObject = itemActivity,
                    Code = ValidationCodes.ItemActivityWithQuantityOnFile
                });
            }
            return validationResults;
        }

        /// <summary>
        /// Get ItemActivity by ItemId and YearIndex
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="yearIndex"></param>
        public IItemActivity GetItemActivityByYearIndexAndItemId(int itemId, short yearIndex)
        {
            Authorize();
            // The unit of work is disposed as soon as the lookup returns, so the caller gets an
            // activity whose session has already ended.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetItemActivityByYearIndexAndItemId((IDataSession)uow, itemId, yearIndex);
            }
        }

        /// <summary>
        /// Get ItemActivity by ItemId and YearIndex
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="itemId"></param>
        /// <param name="yearIndex"></param>
        public IItemActivity GetItemActivityByYearIndexAndItemId(IDataSession ds, int itemId, short yearIndex)
        {
            // Authorize runs here too, so a call through the overload without a session authorizes
            // twice.
            Authorize();
            // The data session must really be a unit of work, because the cast to IUnitOfWork
            // throws otherwise.
            return ((IItemActivityRepository)Repository).GetItemActivityByYearIndexAndItemId((IUnitOfWork)ds, itemId, yearIndex);
        }

        /// <summary>
        /// Get ItemActivities by ItemId
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="itemId"></param>
        public IEnumerable<IItemActivity> GetItemActivitiesByItemId(IDataSession ds, int itemId)
        {
            Authorize();
            return ((IItemActivityRepository)Repository).GetItemActivitiesByItemId((IUnitOfWork)ds, itemId);
        }

        /// <summary>
        /// Gets the Activity (Amount, Quantity) by date
        /// </summary>
        /// <param name="ds">The unit of work</param>
        /// <param name="itemId">The item id to match</param>
        /// <param name="asAt">The date to get activity for</param>
        /// <param name="amount">Returns the activity amount</param>
        /// <param name="quantity">Returns the activity quantity</param>
        /// <param name="is13Period">Set to true to use 13 period calculation (this is used by report only), otherwise set it to false</param>
        public void GetItemActivityByItemAndDate(
            IDataSession ds, 
            int itemId, 
            DateTime asAt, 
            bool is13Period, 
            out decimal amount, 
            out decimal quantity)
        {
            // The fiscal settings of the company file decide how a date maps to a year index and a
            // period.
            IAccountingProperties accountingProperties = ((ICompanyFile)CompanyFile).AccountingProperties;

            int yearIndex, periodIndex;
            // The period index comes back 1-based, which is why the code below subtracts one
            // before indexing the period arrays.
            DateUtility.GetFinancialYearAndPeriod(asAt, is13Period, accountingProperties.LastFiscalMonth, accountingProperties.CurrentFiscalYear, out yearIndex, out periodIndex);

            // Zero is what the caller receives when no record exists for the computed year.
            amount = 0m;
            quantity = 0m;
            ISAPIItemActivity itemActivity = (ISAPIItemActivity)GetItemActivityByYearIndexAndItemId(ds, itemId, (short)yearIndex);
            if (itemActivity != null)
            {
                // For example, a period index of 1 reads slot 0 of both Period and PeriodQty.
                int index = periodIndex - 1;
                amount = itemActivity.Period[index];
                quantity = itemActivity.PeriodQty[index];
            }
        }

        /// <summary>
        /// Set the Activity (Amount, Quantity) by date
        /// </summary>
        /// <param name="ds">The unit of work</param>
        /// <param name="itemId">The item id to match</param>
        /// <param name="asAt">The date to set activity for</param>
        /// <param name="amount">The activity amount to add</param>
        /// <param name="quantity">The activity quantity to add</param>
        /// <param name="is13Period">Set to true to use 13 period calculation (this is used by report only), otherwise set it to false</param>
        public void SetItemActivity(IDataSession ds, int itemId, DateTime asAt, decimal amount, decimal quantity, bool is13Period)
        {
            IAccountingProperties accountingProperties = ((ICompanyFile)CompanyFile).AccountingProperties;

            int yearIndex, periodIndex;
            DateUtility.GetFinancialYearAndPeriod(asAt, is13Period, accountingProperties.LastFiscalMonth, accountingProperties.CurrentFiscalYear, out yearIndex, out periodIndex);


            // The record is looked up by year only, and the period slot is chosen afterwards.
            ISAPIItemActivity itemActivity = (ISAPIItemActivity)GetItemActivityByYearIndexAndItemId(ds, itemId, (short)yearIndex);
            int index = periodIndex - 1;
            if (itemActivity == null)
            {
                // A new record takes its year and item, the amount and quantity added to the
                // period slot, and then an opening balance from the repository before it is
                // inserted.
                itemActivity = (ISAPIItemActivity)GetNewItem();
                itemActivity.YearIndex = (short)yearIndex;
                itemActivity.ItemId = itemId;
                itemActivity.AddToActivityAmount(index, amount);
                itemActivity.AddToActivityQuantity(index, quantity);

                decimal beginingBalance;
                decimal beginingBalanceQuantity;
                ((IItemActivityRepository)Repository).GetItemBeginningBalance((IUnitOfWork)ds, itemId, itemActivity.YearIndex, out beginingBalance, out beginingBalanceQuantity);
                itemActivity.Balance = beginingBalance;
                itemActivity.QtyBalance = beginingBalanceQuantity;

                InsertItem(ds, itemActivity, true);

                // Walks back one year at a time from the year before, as long as the year is not
                // earlier than the calendar year of StartOfFinancialYear. It stops at the first
                // year that already has a record. For example, creating year Y for an item with no
                // records fills in Y-1, Y-2 and so on down to that start year.
                int inventoryAtTheBeginingDate = yearIndex - 1;
                while (inventoryAtTheBeginingDate >= accountingProperties.StartOfFinancialYear.Year)
                {
                    itemActivity = (ISAPIItemActivity)GetItemActivityByYearIndexAndItemId(ds, itemId, (short)inventoryAtTheBeginingDate);
                    if (itemActivity != null)
                    {
                        break;
                    }

                    // A backfilled year gets no period activity and the same opening balance as
                    // the newly created year.
                    itemActivity = (ISAPIItemActivity)GetNewItem();
                    itemActivity.YearIndex = (short)inventoryAtTheBeginingDate;
                    itemActivity.ItemId = itemId;
                    itemActivity.Balance = beginingBalance;
                    itemActivity.QtyBalance = beginingBalanceQuantity;
                    InsertItem(ds, itemActivity, true);

                    inventoryAtTheBeginingDate--;
                }

                //Update next beginning inventory based on selected item and rang
                UpdateBeginingBalance(ds, itemId, (short)yearIndex);
            }
            else
            {
                // An existing record is added to rather than overwritten, so repeated calls for
                // the same period add up.
                itemActivity.AddToActivityAmount(index, amount);
                itemActivity.AddToActivityQuantity(index, quantity);

                // The save skips validation, and the opening balance is then refreshed for this
                // year and the records after it.
                UpdateItemWithNoValidation(ds, itemActivity);

                //Update next beginning inventory based on selected item and rang
                UpdateBeginingBalance(ds, itemId, (short)yearIndex);
            }
        }

        /// <summary>
        /// Recomputes the opening amount and quantity for every record the repository returns for
        /// the item from the given year, and saves each one with UpdateItem. Each recomputation is
        /// a fresh repository query within the same unit of work.
        /// </summary>
        public void UpdateBeginingBalance(IDataSession ds, int itemId, short yearIndex)
        {
            var uow = (IUnitOfWork)ds;
            // The data session is cast to a unit of work here as well, so a session of any other
            // kind throws.
            IEnumerable<IItemActivity> itemActivities = ((IItemActivityRepository)Repository).GetListOfFromYearOfItemActivities(uow, itemId, (int)yearIndex);
            foreach (var itemActivity in itemActivities)
            {
                decimal beginingBalance;
                decimal beginingBalanceQuantity;
                ((IItemActivityRepository)Repository).GetItemBeginningBalance(uow, itemId, itemActivity.YearIndex, out beginingBalance, out beginingBalanceQuantity);
                itemActivity.Balance = beginingBalance;
                itemActivity.QtyBalance = beginingBalanceQuantity;
                UpdateItem(ds, itemActivity, false);
            }
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            // The rules come from the company file's validation service, which must implement
            // ISAPIValidationService for the cast to succeed.
            return ((ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile))
                .GetInterfaceValidationRules(t);
        }
    }
}
