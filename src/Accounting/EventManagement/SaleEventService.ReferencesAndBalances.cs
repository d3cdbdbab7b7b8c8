using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Exceptions;
using VALNEVIK.Huxley.API.Exceptions.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Assemblies.RegisteredType;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Services;
using VALNEVIK.Huxley.BusinessLayer.API.Validations;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Extensions;
using VALNEVIK.Huxley.BusinessLayer.Framework;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.ServiceModel.Serialization;
using VALNEVIK.Huxley.Services.API.Accounting;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.ValueObjects;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>, ISAPISaleEventService
    {
        #region CreditFlow methods

        private ISAPIJournalTransaction GetHistoricalJournalTransaction(ISaleEvent saleEvent)
        {
            var result = CreateNewJournalTransaction(saleEvent, SourceJournalType.HistoricalAdjustment);
            // The journal keeps the sale's identifier, memo and currency, so the adjustment can be
            // traced back to the sale.
            result.EventIdentifier = saleEvent.EventId;
            result.Description = saleEvent.Memo;
            result.ForeignCurrencyId = saleEvent.ForeignCurrencyId;
            result.ForeignCurrencyCode = saleEvent.ForeignCurrencyCode;

            // The sign of the total including tax picks the side. For example, Amount -100 with
            // tax -10 gives -110, so the sale posts as a credit and the balancing lines take the
            // opposite side.
            var isCredit = saleEvent.Amount.Value + saleEvent.EffectiveTaxAmount.Value < 0;
            // This line carries Amount only. Tax, when present, gets its own line just below on
            // the same side.
            result.JournalLines.Add(CreateNewJournalLine(saleEvent.AccountId, null, string.Empty, saleEvent.Amount.Value, saleEvent.AmountForeign.GetValueOrDefault(), isCredit));

            // Single throws unless the event has exactly one historical line. A historical sale
            // with none or several such lines fails here.
            var line = saleEvent.Lines.OfType<ISaleEventHistoricalLine>().Single();
            if (line.TaxTransaction != null)
                result.JournalLines.Add(CreateNewJournalLine(saleEvent.AccountId, null, string.Empty, line.TaxTransaction.EffectiveTaxAmount.Value, line.TaxTransaction.EffectiveTaxAmountForeign, isCredit));

            // A JobId of 0 is treated the same as no job.
            if (line.JobId.HasValue && line.JobId.Value != 0)
            {
                // With a job, the balancing side is split into the line amount (tagged with the
                // job) and an untagged tax line. For Amount 100 and tax 10, that is 100 and 10 on
                // one side and 100 and 10 on the other.
                result.JournalLines.Add(CreateNewJournalLine(saleEvent.AccountId, line.JobId, string.Empty, line.Amount.Value, line.AmountForeign.GetValueOrDefault(), !isCredit));
                if (line.TaxTransaction != null)
                    result.JournalLines.Add(CreateNewJournalLine(saleEvent.AccountId, null, string.Empty, line.TaxTransaction.EffectiveTaxAmount.Value, line.TaxTransaction.EffectiveTaxAmountForeign, !isCredit));
            }
            else
                result.JournalLines.Add(CreateNewJournalLine(saleEvent.AccountId, null, string.Empty, saleEvent.Amount.Value + saleEvent.EffectiveTaxAmount.Value, saleEvent.AmountForeign.GetValueOrDefault() + saleEvent.EffectiveTaxAmountForeign, !isCredit));

            return result;
        }

        #endregion

        #region Repository Helpers

        /// <summary>
        /// A repository is fetched from the factory on every access, not cached. The cast requires
        /// the factory to return an ISaleEventRepository for sale events.
        /// </summary>
        private ISaleEventRepository SaleEventRepository { get { return (ISaleEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>(); } }

        private ICompanyPreferencesService CompanyPreferencesService
        {
            get
            {
                // The preferences service is created on first use and reused for the life of this
                // instance.
                return _companyPreferencesService
                    ?? (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile));
            }
        }

        private IReceivePaymentEventRepository ReceivePaymentEventRepository { get { return (IReceivePaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReceivePaymentEvent>(); } }
        private ISettleSaleReturnEventRepository SettleSaleReturnEventRepository { get { return (ISettleSaleReturnEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISettleSaleReturnEvent>(); } }
        private ILocationRepository LocationRepository { get { return (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>(); } }
        private IItemRepository ItemRepository { get { return (IItemRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>(); } }
        private ITaxCodeRepository TaxCodeRepository { get { return (ITaxCodeRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITaxCode>(); } }

        #endregion

        #region ISAPISaleEventService Members

        #region Reference Checking from Entity Services

        /// <summary>
        /// Checks to see if any of the sale events are referencing the given job.
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="jobId">The job if.</param>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return SaleEventRepository.GetSalesByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        /// <summary>
        /// Removes all the job references for the given job from all sale events.
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="jobId">The job Id</param>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (var saleEvent in SaleEventRepository.GetSalesByJobId((IUnitOfWork)ds, jobId))
            {
                // Only finance lines carry a JobId here. Other line types are left untouched.
                foreach (var line in saleEvent.Lines.OfType<IFinanceLine>())
                {
                    // Only references to this job are cleared. Lines tied to other jobs keep their
                    // job.
                    if (line.JobId == jobId)
                        line.JobId = null;
                }
                // Each affected sale is saved once, after all of its lines have been changed, and
                // without validation.
                UpdateItemWithNoValidation(ds, saleEvent);
            }
        }

        /// <summary>
        /// Checks to see if any sale events are referencing the specified category id
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="categoryId">The category Id</param>
        /// <returns>True if any of the sale events are referencing the category id, false otherwise</returns>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SaleCategoryIdCriterion(categoryId));

            return ((ISaleEventRepository)Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry) > 0;
        }

        /// <summary>
        /// Returns all the sale events referenced by the specified categoryId
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="categoryId">The category Id</param>
        /// <returns>All the sale events referenced by the specified categoryId</returns>
        private IEnumerable<ISAPISaleEvent> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SaleCategoryIdCriterion(categoryId));

            return ((ISaleEventRepository)Repository).GetItems((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry);
        }

        /// <summary>
        /// Removes the category reference from all sale events which references the given category id
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="categoryId">The category Id</param>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var saleEvent in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                // The whole sale loses its category. The category is held on the event, not on the
                // lines.
                saleEvent.CategoryId = null;
                UpdateItemWithNoValidation(ds, saleEvent);
            }
        }

        /// <summary>
        /// Checks if a sale event references the given shipping method
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="shippingMethodId"> The id of the shpping method</param>
        /// <returns>True if the shipping method is used by a sale event, false otherwise</returns>
        public bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SaleShippingMethodIdCriterion(shippingMethodId));

            return ((ISaleEventRepository)Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry) > 0;
        }

        /// <summary>
        /// Checks to see if any sale events use the referral source
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="referralSourceId">The referral source</param>
        /// <returns>True if at least one sale event we use it, false otherwise</returns>
        public bool HasEventsReferenceReferralSourceId(IDataSession ds, int referralSourceId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SaleReferralSourceIdCriterion(referralSourceId));

            return ((ISaleEventRepository)Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry) > 0;
        }

        /// <summary>
        /// Gets the sales with the specifed sales personIds
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="salesPersonId">SalesPersonId</param>
        /// <returns>All sales with the specified SalesPersonId</returns>
        public IEnumerable<ISAPISaleEvent> GetSaleEventBySalesPersonId(IDataSession ds, int salesPersonId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SalesPersonIdCriterion(salesPersonId));

            return ((ISaleEventRepository)Repository).GetItems((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry);
        }

        /// <summary>
        /// Gets all the events referecning the tax code given.
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="taxCodeId">The tax code Id</param>
        /// <returns>All events referecning the tax code given</returns>
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return SaleEventRepository.GetSalesByTaxCodeId((IUnitOfWork)ds, taxCodeId);
        }

        /// <summary>
        /// Checks to see if any sale events references the accountId
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="accountId">The account Id</param>
        /// <returns>True if any sale event referecnes the accountId, false otherwise</returns>
        public bool HasEventsReferenceAccountId(IDataSession ds, int accountId)
        {
            var qry = new SaleEventQuery();
            qry.Add(new SaleAccountIdCriterion(accountId));

            // This stops at the first match instead of counting every referencing sale, as the
            // other checks do.
            return ((ISaleEventRepository)Repository).HasAnyItems((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleEvent>)qry);
        }

        #endregion

        #region Reference Checking from Transactions

        public bool HasEventsReferencedCard(IDataSession ds, int cardId)
        {
            // This uses the base reference check for cards, so cards are checked the same way as
            // in other event services.
            return HasReferencedCard(ds, cardId);
        }
        #endregion

        #endregion

        #region Current Balance and History

        protected override void UpdateCardInformation(IDataSession ds, ISaleEvent accountingEvent)
        {
            // A contact log is written only when the sales auto-log preference is on and the sale
            // has a customer card.
            if (CompanyPreferencesService.GetPreferences().AutoLogForSales)
            {
                if (accountingEvent.CardId != null)
                {
                    var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
                    var contactLog = contactLogService.GetNewItem(ds, accountingEvent.CardId.Value);
                    contactLog.ContactDate = accountingEvent.DateOccurred;
                    // The logged total includes tax, while the balance and history updates below
                    // use Amount alone.
                    var totalDollarAmount = accountingEvent.Amount.Value + accountingEvent.EffectiveTaxAmount.Value;
                    // "C" formats with the current culture's currency settings. For example, 110
                    // under en-US gives "$110.00", so the note reads "Sale No. 42 for $110.00".
                    var amount = totalDollarAmount.ToString("C");
                    contactLog.Notes = string.Format("Sale No. {0} for {1}", accountingEvent.EventId, amount);

                    // The log entry is inserted with number cycling enabled.
                    contactLogService.InsertItem(ds, contactLog, enableNumberCycle: true);
                }
            }
        }

        private void UpdateCardBalance(IDataSession ds, int cardId, decimal amount)
        {
            var cardBalanceAndHistoryService = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            cardBalanceAndHistoryService.UpdateCardBalance(ds, cardId, amount);
        }

        private void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            var cardBalanceAndHistoryService = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            cardBalanceAndHistoryService.UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }

        private void UpdateCardHistory(IDataSession ds, int cardId, ISaleEvent saleEvent)
        {
            var cardBalanceAndHistoryService = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            // The amount owing recorded in history excludes freight and tax. For Amount 150 with
            // one freight line of 20, 130 is recorded.
            var amountOwing = saleEvent.Amount.Value;
            foreach (var freightLine in saleEvent.Lines.OfType<ISaleEventFreightLine>())
                amountOwing -= freightLine.Amount.Value;

            cardBalanceAndHistoryService.UpdateCardTransactionHistory(ds, cardId, saleEvent, amountOwing);

        }

        /// <summary>
        /// Updates the actual and variance amounts in the customer register for the customer card
        /// and year/period of the sale occuring.
        /// </summary>
        /// <param name="ds">The data source</param>
        /// <param name="cardId">The card Id</param>
        /// <param name="amount">The amount to be adjusted</param>
        /// <param name="dateOccurred">The date the event occured</param>
        private void UpdateCardActivities(IDataSession ds, int cardId, decimal amount, DateTime dateOccurred)
        {
            var registerService = (ISAPICardRegisterService)Application.CreateService<ICardRegisterService>(CompanyFile);

            // The register is keyed by card, year and month. The cast relies on MonthsOfYear
            // values matching month numbers 1 to 12.
            var key = new CardRegisterKey(cardId, dateOccurred.Year, (MonthsOfYear)dateOccurred.Month);
            var register = registerService.GetItemByKey(ds, key);
            // The amount is added to whatever activity the register already holds for that month.
            register.Register.AddActivity(amount);

            registerService.UpdateItem(ds, register, true);
        }

        #endregion

        #region Close Sale Transactions

        public void SetDateClosedForCreditSale(IDataSession ds, int id)
        {
            var saleEvent = (ISAPISaleEvent)GetItemById(ds, id);

            // A credit sale is closed as of its own date, with no payment involved.
            this.SetDateClosed(ds, saleEvent, saleEvent.DateOccurred);
        }

        public void SetDateClosedForNewPayment(IDataSession ds, int id, IBaseTransferEvent paymentEvent)
        {
            var saleEvent = (ISAPISaleEvent)GetItemById(ds, id);

            // The sale is closed as of the payment's date, and the payment's id is passed along
            // with it.
            this.SetDateClosed(ds, saleEvent, paymentEvent.DateOccurred, paymentEvent.Id);
        }

        public void SetDateClosedForDeletedPayment(IDataSession ds, int id)
        {
            var saleEvent = (ISAPISaleEvent)GetItemById(ds, id);

            // After a payment is deleted, no date and no payment id are passed.
            this.SetDateClosed(ds, saleEvent, null);
        }
        #endregion
    }
}
