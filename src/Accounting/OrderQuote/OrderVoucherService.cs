/*
 * Provides the shared save behaviour for order and quote vouchers. It is generic over the voucher
 * interface, its line type and an internal cloneable implementation. Before insert or update
 * validation it assigns an event id from the identifier sequence when none is set, choosing the
 * sequence from the voucher and the company's separate-sales-identifiers preference. After the
 * base insert or update it fills null tax-inclusive unit amounts and, for vouchers with a card,
 * sends the total less freight to the card's transaction history. Static helpers check tax
 * arguments, find lines by id and copy tax component amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.People.Services;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.API.Services.People;

namespace VALNEVIK.Huxley.Services.Accounting.OrderQuote
{
    public class OrderVoucherService<TVoucher, TBase, TInt> : BusinessObjectService<TVoucher, TInt>
        where TVoucher : class, IOrderVoucher<TBase>
        where TBase : class, IOrderVoucherLineBase
        where TInt : ICloneable<TInt>, TVoucher
    {
        #region constructor, private fields

        /// <summary>
        /// Cached preferences service, created on first use by the CompanyPreferencesService
        /// property and null until then.
        /// </summary>
        private ICompanyPreferencesService _companyPreferencesService;

        #endregion

        #region constructor
        public OrderVoucherService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        #region public methods (not on interface)

        /// <summary>
        /// Adds a payment allocation to the voucher with this id by raising PaidToDate by amount
        /// and PaidToDateForeign by amountForeign, where a null amountForeign adds 0; for example,
        /// PaidToDate 40 plus amount 25 gives 65. The change is made on the object GetItemById
        /// returns for dataSession.
        /// </summary>
        public void AddAllocationAmount(IDataSession dataSession, int purchaseEventId, decimal amount, decimal? amountForeign)
        {
            decimal amountToIncrementBy = amount;
            decimal? amountForeignToIncrementBy = amountForeign;

            IOrderVoucher orderVoucher = (IOrderVoucher)GetItemById(dataSession, purchaseEventId);
            orderVoucher.PaidToDate.Value += amountToIncrementBy;
            orderVoucher.PaidToDateForeign = orderVoucher.PaidToDateForeign + (amountForeignToIncrementBy ?? 0m);
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Runs the base update first, then fills null tax-inclusive unit amounts, and only after
        /// that updates the card history; vouchers without a CardId skip the history step.
        /// </summary>
        protected override void OnUpdateItem(IDataSession ds, TVoucher item)
        {
            base.OnUpdateItem(ds, item);

            ((IOrderVoucher)item).SetNullInclusiveUnitAmounts();

            if (item.CardId.HasValue)
                UpdateCardHistory(ds, item.CardId.Value, item);
        }

        /// <summary>
        /// Same order as OnUpdateItem for a new voucher: base insert, then null inclusive unit
        /// amounts, then card history when a card is set.
        /// </summary>
        protected override void OnInsertItem(IDataSession ds, TVoucher item)
        {
            base.OnInsertItem(ds, item);

            ((IOrderVoucher)item).SetNullInclusiveUnitAmounts();

            if (item.CardId.HasValue)
                UpdateCardHistory(ds, item.CardId.Value, item);
        }

        /// <summary>
        /// Reads the next formatted identifier for the event type in its own unit of work, which is
        /// disposed on return and is separate from any session the caller holds.
        /// </summary>
        protected string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(uow, eventType);
            }
        }

        protected override void OnBeforeUpdateValidation(IDataSession ds, TVoucher item)
        {
            IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            // The sequence depends on both the voucher and the SeparateSalesIdentifiers
            // preference, so one voucher kind can draw from different sequences in different
            // companies.
            IdentifierSequenceEventType eventType = item.GetIdentifierSequenceEventType(companyPreferences.SeparateSalesIdentifiers);
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // On update only a missing id is filled; an existing EventId is kept and the sequence
            // is not touched, unlike on insert.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, eventType);
            }
        }

        protected override void OnBeforeInsertValidation(IDataSession ds, TVoucher item)
        {
            IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            IdentifierSequenceEventType eventType = item.GetIdentifierSequenceEventType(companyPreferences.SeparateSalesIdentifiers);
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // A null or empty EventId gets the next value, advancing the sequence in the same data
            // session as the insert.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, eventType);
            }
            else
            {
                // A caller-supplied id is passed to SetSequenceValue for this event type instead
                // of drawing a new one.
                identifierService.SetSequenceValue(ds, eventType, item.EventId);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns the index of the first entry whose LineId equals lineNo, or -1 when none
        /// matches, as List.FindIndex does.
        /// </summary>
        protected static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, l => l.LineId == lineNo);
        }

        /// <summary>
        /// For each returned component, finds the component with the same TaxCodeId in
        /// currentLineTransaction and copies the amount when they differ. Single throws if the
        /// target has no match or more than one for a tax code. Components found only in the target
        /// are left as they are.
        /// </summary>
        protected static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            // Iterate over all returned components of the tax transaction
            foreach (ITaxTransactionComponent componentReturned in taxTransaction.Component)
            {
                ITaxTransactionComponent currentComponent = componentReturned;
                //find the comp in the after totals transaction
                ITaxTransactionComponent currentComponentActual =
                    currentLineTransaction.Component.Single(
                        ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);

                //update the component
                if (currentComponentActual.Amount != componentReturned.Amount)
                    currentComponentActual.Amount.Value = componentReturned.Amount.Value;
            }
        }

        #endregion

        #region private sub-methods

        /// <summary>
        /// Updates the card history for the specified order/voucher
        /// </summary>
        /// <param name="cardId">The ID of the card to be updated</param>
        /// <param name="item">The order/voucher that has been created/updated</param>
        private void UpdateCardHistory(IDataSession ds, int cardId, TVoucher item)
        {
            ISAPICardBalanceAndHistoryService updateCardHistory =
                Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);

            // The amount sent to card history is the voucher total less every freight line; a
            // total of 110 with one freight line of 10 gives 100.
            decimal paymentPlanAmount = item.Amount.Value;
            paymentPlanAmount = item.Lines
                                .OfType<ISaleOrderFreightLine>()
                                .Aggregate(paymentPlanAmount, (current, freight) => current - freight.Amount.Value);

            // Now we can update the card transaction history.
            updateCardHistory.UpdateCardTransactionHistory(ds, cardId, item, paymentPlanAmount);
        }

        /// <summary>
        /// Basic pre-requisite checks for creating a tax transaction for a line
        /// </summary>
        protected static void CheckCreateTaxTransactionForLineParameters(int lineNo, IVoucher<TBase> voucher, ISAPITaxCode taxCode)
        {
            if (voucher == null)
            {
                throw new ArgumentNullException("voucher");
            }

            if (lineNo > voucher.Lines.Count - 1)
            {
                throw new ArgumentException("Invalid line number");
            }

            if (taxCode == null)
            {
                throw new ArgumentNullException("taxCode");
            }
        }

        /// <summary>
        /// Basic pre-requisite checks for setting tax on an order/quote line
        /// </summary>
        /// <param name="voucher">The order/quote to check</param>
        /// <param name="line">The order/quote line to check</param>
        protected static void CheckSetTaxParameters(TVoucher voucher, TBase line)
        {
            // Checks run in order: a null voucher is reported before a null line, and membership
            // through Lines.Contains is checked last.
            if (voucher == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.VoucherNotFound, "saleOrder is null");
            }

            if (line == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.VoucherLineNotFound, "line is null");
            }

            if (!voucher.Lines.Contains(line))
            {
                throw new HuxleyApplicationException(ExceptionCodes.VoucherLineNotFound, "line is not in this saleEvent");
            }
        }

        #endregion

        #region private properties
        /// <summary>
        /// Creates the preferences service on first access and reuses it for later calls on this
        /// instance.
        /// </summary>
        private ICompanyPreferencesService CompanyPreferencesService => _companyPreferencesService ?? (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile));

        #endregion
    }
}
