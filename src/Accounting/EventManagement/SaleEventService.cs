using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.Accounting.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Carries out business operations for Sales Events
    /// </summary>
    [RegisterProfiledType(typeof(ISaleEventService), ProductCode.Unspecified, ComplianceRegion.Unspecified)]
    [EndpointContract(typeof(IIntSaleEventService))]
    public partial class SaleEventService :
        InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>,
        ISAPISaleEventService,
        ISaleEventService
    {
        private ICompanyPreferencesService _companyPreferencesService;
        private ISAPIActivitySlipTransactionService _activitySlipTransactionService;
        private ISAPIActivityTransactionService _activityTransactionService;
        private ISAPISaleOrderService _saleOrderService;

        #region imp/exp

        /// <summary>
        /// Creates a SaleEventService instance using the selected hooks
        /// </summary>
        /// <param name="cf"></param>
        public SaleEventService(ICompanyFile cf)
            : base(cf)
        {
            // The inventory life cycle visitor is registered for each instance so that inventory
            // hooks run on sale events.
            InventorySaleEventLifeCycleVisitor visitor = new InventorySaleEventLifeCycleVisitor(cf);
            LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
        }

        /// <summary>
        /// Constructor to allow a test instance to be passed in.
        /// This is used simply to make testing easier and isn't actually used by Popeye.
        /// </summary>
        /// <param name="cf"></param>
        /// <param name="lifeCycleVisitors">life cycle visitor instance to inject.</param>
        public SaleEventService(ICompanyFile cf, IEnumerable<IEventLifeCycle<ISaleEvent>> lifeCycleVisitors)
            : base(cf)
        {
            // Only the given visitors are registered, and the default inventory visitor is not
            // added.
            foreach (IEventLifeCycle<ISaleEvent> visitor in lifeCycleVisitors)
            {
                LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
            }
        }

        #endregion

        #region GetNew...Line methods

        /// <summary>
        /// Gets a new sales transaction line.
        /// </summary>
        /// <returns>the sales transaction line.</returns>
        public ISaleEventLine GetNewLine()
        {
            // Every factory method checks authorisation before the repository creates a line.
            Authorize();
            return SaleEventRepository.GetNewLine();
        }

        /// <summary>
        /// Gets a new sales transaction item line.
        /// </summary>
        /// <returns>The new sales transaction item line.</returns>
        public ISaleEventItemLine GetNewItemLine()
        {
            Authorize();
            return SaleEventRepository.GetNewItemLine();
        }

        /// <summary>
        /// Gets a new sales transaction freight line.
        /// </summary>
        /// <returns>The new sales transaction freight line.</returns>
        public ISaleEventFreightLine GetNewFreightLine()
        {
            Authorize();
            return SaleEventRepository.GetNewFreightLine();
        }

        /// <summary>
        /// Gets a new invoice payment schedule.
        /// </summary>
        /// <returns>The new invoice payment schedule line.</returns>
        public IInvoicePaymentSchedule GetNewPaymentSchedule()
        {
            Authorize();
            return SaleEventRepository.GetNewPaymentSchedule();
        }

        public ISaleEventSubTotalLine GetNewSubTotalLine()
        {
            Authorize();
            return SaleEventRepository.GetNewSubTotalLine();
        }

        public ISaleEventHeaderLine GetNewHeaderLine()
        {
            Authorize();
            return SaleEventRepository.GetNewHeaderLine();
        }

        public ISaleEventTimeBillingLine GetNewTimeBillingLine()
        {
            Authorize();
            return SaleEventRepository.GetNewTimeBillingLine();
        }

        /// <summary>
        /// Gets a new sales transaction miscellaneous line.
        /// </summary>
        /// <returns>The new sales transaction miscellaneous line.</returns>
        public ISaleEventMiscellaneousLine GetNewMiscellaneousLine()
        {
            Authorize();
            return SaleEventRepository.GetNewMiscellaneousLine();
        }

        /// <summary>
        /// Gets a new sales transaction professional line.
        /// </summary>
        /// <returns>The new sales transaction professional line.</returns>
        public ISaleEventProfessionalLine GetNewProfessionalLine()
        {
            Authorize();
            return SaleEventRepository.GetNewProfessionalLine();
        }

        /// <summary>
        /// Gets a new sales transaction historic line.
        /// </summary>
        /// <returns>The new sales transaction historical line.</returns>
        public ISaleEventHistoricalLine GetNewHistoricalLine()
        {
            Authorize();
            return SaleEventRepository.GetNewHistoricalLine();
        }
        #endregion GetNew...Line methods

        #region Tax code methods

        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            // Returns -1 when no entry has this line id; callers pass the result on without
            // checking it.
            return lineData.FindIndex(delegate (LineData l) { return l.LineId == lineNo; });
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax exclusive for the line and transaction total (for the cases such as Shipping and Invoice).
        /// This may cause the next line to be adjusted to reapportion taxes.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <returns>The updated sale event.</returns>
        /// <remarks>
        /// This method sets missing details in the TaxTransaction object, and prorates taxes on the next line in the Lines collection.
        /// SetTax needs to be called for all lines in the Lines collection to recalculate the prorated taxes.
        /// </remarks>
        public ISaleEvent SetTax(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode)
        {
            // Force loading of the tax code from our company file. If supplied one doesn't match (for a another company file) 
            // by having same id, lots of nulls may flow through later, leading to confusion.
            if (taxCode != null)
            {
                // The caller's tax code is swapped for the one stored under the same id in this
                // company file. A null tax code is passed on untouched and clears the line's tax.
                ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
                taxCode = taxCodeService.GetItemById(taxCode.Id);
            }
            // Passing null metadata means reapportioning gets no preset tax codes for the
            // following lines.
            return SetTaxLocally(saleEvent, lineIndex, taxCode, null);
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax exclusive for the line and transaction total (for the cases such as Shipping and Invoice).
        /// This may cause the next line to be adjusted to reapportion taxes.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxInclusiveAmount">Tax Inclusive Line Amount</param>
        /// <returns>The updated sale event.</returns>
        /// <remarks>
        /// This method sets missing details in the TaxTransaction object, and prorates taxes on the next line in the Lines collection.
        /// SetTax needs to be called for all lines in the Lines collection to recalculate the prorated taxes.
        /// </remarks>
        public ISaleEvent SetTax(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
        {
            // Force loading of the tax code from our company file. If supplied one doesn't match (for a another company file) 
            // by having same id, lots of nulls may flow through later, leading to confusion.
            if (taxCode != null)
            {
                ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
                taxCode = taxCodeService.GetItemById(taxCode.Id);
            }
            return SetTaxLocally(saleEvent, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax exclusive for the line and transaction total (for the cases such as Shipping and Invoice).
        /// This may cause the next line to be adjusted to reapportion taxes.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxCodeMetaData">((<see cref="Collaboration.ISharedMathsCalculator"/>))</param>
        /// <returns>
        /// The updated sale event.
        /// </returns>
        /// <remarks>
        ///     <see cref="Collaboration.ISharedMathsCalculator"/> uses this method
        /// </remarks>
        public ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // The public entry always reapportions the following lines.
            return SetTaxLocallyWithReapportion(saleEvent, lineIndex, taxCode, taxCodeMetaData, true);
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax exclusive for the line and transaction total (for the cases such as Shipping and Invoice).
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxCodeMetaData">((<see cref="Collaboration.ISharedMathsCalculator"/>))</param>
        /// <param name="reapportionTaxes">if set to <c>true</c> [reapportion taxes].</param>
        /// <returns>
        /// The updated sale event.
        /// </returns>
        /// <remarks>
        /// This method sets missing details in the TaxTransaction object.
        ///     <see cref="Collaboration.ISharedMathsCalculator"/> uses this method
        /// </remarks>
        private ISaleEvent SetTaxLocallyWithReapportion(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            // Find the line index.
            ISaleEventFinancialLine line = saleEvent.Lines.ElementAtOrDefault(lineIndex) as ISaleEventFinancialLine;

            CheckSetTaxParameters(saleEvent, line);

            // Set the tax method to tax exclusive - that is why the taxAmount, in case of 'SetTaxBasePriceLocally',
            // may be only a portion of the tax occurring from the line.
            ((ISAPISaleEventFinancialLine)line).IsTaxBasePrice = false;

            // This won't work if trying to set the tax on an adjustment line...
            if (typeof(ISaleEventAdjustmentLine).IsAssignableFrom(line.GetType()))
            {
                throw new HuxleyApplicationException(ExceptionCodes.ParameterValueInvalid, "An adjustment line must use the other SetTax.");
            }

            // IndexOf gives the position of the line actually matched in Lines; this is the index
            // used for the line data lookup and for reapportioning.
            int dataline = saleEvent.Lines.IndexOf(line);

            if (taxCode == null)
            {
                // A null tax code removes the tax from the line; following lines are still
                // reapportioned because this line no longer carries tax.
                line.TaxTransaction = null;
            }
            else
            {
                int lineDataIndex = FindDataLineInEventLines(CreateLineDataList(saleEvent), dataline);
                ITaxTransaction transaction = CreateTaxTransactionForLineTaxExclusive(line, (ISAPISaleEvent)saleEvent, lineDataIndex, true, (ISAPITaxCode)taxCode);
                line.TaxTransaction = transaction;
            }

            // Recalculate the taxes of the following lines
            if (reapportionTaxes && dataline + 1 < saleEvent.Lines.Count()) ReapportionTaxes(saleEvent, dataline + 1, true, true, taxCodeMetaData);
            return saleEvent;
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax inclusive for the line being tax coded, 
        /// however it will be set to tax exclusive amount by deducting the tax component to convert to line total.
        /// The <paramref name="taxInclusiveAmount"/> can only be specified as a new binary or NonTaxable or WithHoldingAndWithHolding.
        /// This may cause the next line to be adjusted to reapportion taxes.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxInclusiveAmount">The tax inclusive amount. This effectively replaces the existing Line.Amount and TaxTransaction.TaxAmount.</param>
        /// <param name="taxCodeMetaData">((<see cref="Collaboration.ISharedMathsCalculator"/>))</param>
        /// <returns>The updated sale event.</returns>
        /// <remarks>
        /// This method sets missing details in the TaxTransaction object, and prorates taxes on the next line in the Lines collection.
        /// SetTax needs to be called for all lines in the Lines collection to recalculate the prorated taxes.
        ///     <see cref="Collaboration.ISharedMathsCalculator"/> uses this method
        /// </remarks>
        public ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // The public entry always reapportions the following lines.
            return SetTaxLocallyWithReapportion(saleEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
        }

        /// <summary>
        /// Creates a transaction record for the tax code specified.
        /// Sets the resulting tax transaction in the specified line.
        /// This will be tax inclusive for the line being tax coded, 
        /// however it will be set to tax exclusive amount by deducting the tax component to convert to line total.
        /// The <paramref name="taxInclusiveAmount"/> can only be specified as a new binary or NonTaxable or WithHoldingAndWithHolding.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxInclusiveAmount">The tax inclusive amount. This effectively replaces the existing Line.Amount and TaxTransaction.TaxAmount.</param>
        /// <param name="taxCodeMetaData">((<see cref="Collaboration.ISharedMathsCalculator"/>))</param>
        /// <param name="reapportionTaxes">if set to <c>true</c> [reapportion taxes].</param>
        /// <returns>
        /// The updated sale event.
        /// </returns>
        ///  <remarks>
        /// This method sets missing details in the TaxTransaction object, and prorates taxes on the next line in the Lines collection.
        /// SetTax needs to be called for all lines in the Lines collection to recalculate the prorated taxes.
        ///     <see cref="Collaboration.ISharedMathsCalculator"/> uses this method
        /// </remarks>
        private ISaleEvent SetTaxLocallyWithReapportion(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            // Find the line index.
            ISaleEventFinancialLine line = saleEvent.Lines.ElementAtOrDefault(lineIndex) as ISaleEventFinancialLine;

            CheckSetTaxParameters(saleEvent, line);

            // Set the tax method to tax exclusive - that is why the taxAmount, in case of 'SetTaxBasePriceLocally',
            // may be only a portion of the tax occurring from the line.
            ((ISAPISaleEventFinancialLine)line).IsTaxBasePrice = false;

            bool isEventForeign = saleEvent.IsForeignSale;
            // A missing exchange rate means a local sale; 1 keeps the divisions below valid and
            // leaves amounts unchanged.
            var exRate = saleEvent.CurrencyExchangeRate ?? 1m; // if local set exRate to 1

            // Adjustment lines take the tax transaction straight from the tax service and skip the
            // line data lookup, the Amount rewrite and any reapportioning of following lines.
            if (typeof(ISaleEventAdjustmentLine).IsAssignableFrom(line.GetType()))
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;

                    // With no tax code the whole inclusive amount becomes the line amount, because
                    // there is no tax component to take off.
                    SetLineValues(taxInclusiveAmount, isEventForeign, line, exRate);
                }
                else
                {
                    ISAPITaxService sapTaxService = (ISAPITaxService)base.Application.CreateService<ITaxServiceLocal>(CompanyFile);
                    // This is an ITaxTransaction.
                    line.TaxTransaction = sapTaxService.CreateTaxTransaction(taxCode, saleEvent.DateOccurred, taxInclusiveAmount, true, true, saleEvent);
                }
            }
            else
            {
                int dataline = saleEvent.Lines.IndexOf(line);

                if (taxCode == null)
                {
                    line.TaxTransaction = null;

                    SetLineValues(taxInclusiveAmount, isEventForeign, line, exRate);
                }
                else
                {
                    // The tax is worked out against this line's position in the line data list, so
                    // it is found after the line is known to belong to the event. FindIndex
                    // returns -1 if no line data entry has this id.
                    int lineDataIndex = FindDataLineInEventLines(CreateLineDataList(saleEvent), dataline);
                    ITaxTransaction transaction = CreateTaxTransactionForLineTaxInclusive((ISAPISaleEvent)saleEvent, lineDataIndex, true, (ISAPITaxCode)taxCode, taxInclusiveAmount);
                    line.TaxTransaction = transaction;

                    if (isEventForeign)
                    {
                        // The foreign net is the tax inclusive amount less the foreign tax, so the
                        // amount passed in is read as a foreign-currency figure whenever the sale
                        // is foreign.
                        line.AmountForeign = taxInclusiveAmount - transaction.EffectiveTaxAmountForeign;
                        // For a foreign sale the local amount is derived from the converted gross,
                        // not from AmountForeign. Example: 110.00 foreign at rate 2 gives 55.00
                        // local; with an effective local tax of 5.00 the line Amount becomes
                        // 50.00. The local and foreign tax amounts are each subtracted in their
                        // own currency.
                        line.Amount.Value = RoundingUtility.RoundLocalCurrency(taxInclusiveAmount / exRate) - transaction.EffectiveTaxAmount.Value;
                    }
                    else
                    {
                        line.Amount.Value = taxInclusiveAmount - transaction.EffectiveTaxAmount.Value;
                    }

                }


                // Recalculate the taxes of the following lines
                if (reapportionTaxes && dataline + 1 < saleEvent.Lines.Count()) ReapportionTaxes(saleEvent, dataline + 1, false, true, taxCodeMetaData);
            }
            return saleEvent;
        }

        /// <summary>
        /// Sets the amounts for a line that has no tax, so the inclusive amount equals the net.
        /// Foreign amounts are converted to local and rounded to local currency.
        /// </summary>
        private static void SetLineValues(decimal taxInclusiveAmount, bool isForeign,
            ISaleEventFinancialLine line, decimal exchangeRate)
        {
            if (isForeign)
            {
                line.AmountForeign = taxInclusiveAmount;
                line.Amount.Value = RoundingUtility.RoundLocalCurrency(taxInclusiveAmount / exchangeRate);
            }
            else
            {
                line.Amount.Value = taxInclusiveAmount;
            }
        }

        /// <summary>
        /// Sets the tax base price.
        /// </summary>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxBasisAmount">The tax basis amount.</param>
        /// <returns>The updated sale event.</returns>
        /// <remarks>
        /// When specifying a tax on a tax line, sets the amount, tax code and method (exclusive or inclusive) of the line. The amount specified is tax-exclusive unless $filingBasis is specified.
        /// This can only be specified as a new binary or NonTaxable or WithHoldingAndWithHolding.
        /// This will also set the Line.IsTaxBasePrice flag which tells a user to be aware of their line value.
        /// This may cause the next line to be adjusted to reapportion taxes.
        /// </remarks>
        public ISaleEvent SetTaxBasePrice(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount)
        {
            //We must ensure we are dealing with an ITaxCode from the correct company file & which has WHT info.
            if (taxCode != null)
            {
                ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
                taxCode = taxCodeService.GetItemById(taxCode.Id);
            }

            return SetTaxBasePriceLocally(saleEvent, lineIndex, taxCode, taxBasisAmount, null);
        }

        /// <remarks>
        /// When specifying a tax on a tax line, sets the amount, tax code and method (exclusive or inclusive) of the line. The amount specified is tax-exclusive unless $filingBasis is specified.
        /// This can only be specified as a new binary or NonTaxable or WithHoldingAndWithHolding.
        /// This will also set the Line.IsTaxBasePrice flag which tells a user to be aware of their line value.
        /// This will set the given tax code on the line, and set the base price of the line to be inclusive of tax. This will cause the following lines to be adjusted to reapportion their taxes to match this tax base price.
        /// </remarks>
        /// <param name="saleEvent">The sale event.</param>
        /// <param name="lineIndex">Index into the <paramref name="saleEvent"/> Lines collection for a tax line (not an item or header or freight or contra line).</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxBasisAmount">The tax basis amount.</param>
        /// <param name="taxCodeMetaData">((<see cref="Collaboration.ISharedMathsCalculator"/>))</param>
        /// <returns></returns>
        public ISaleEvent SetTaxBasePriceLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Find the line index.
            ISaleEventFinancialLine line = saleEvent.Lines.ElementAt(lineIndex) as ISaleEventFinancialLine;

            CheckSetTaxParameters(saleEvent, line);

            if (typeof(ISaleEventAdjustmentLine).IsAssignableFrom(line.GetType()))
            {
                throw new HuxleyApplicationException(ExceptionCodes.ParameterValueInvalid, "An adjustment line must use the other SetTax.");
            }

            int dataline = saleEvent.Lines.IndexOf(line);

            if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                ((ISAPISaleEventFinancialLine)line).IsTaxBasePrice = true;
                int lineDataIndex = FindDataLineInEventLines(CreateLineDataList(saleEvent), dataline);
                ITaxTransaction transaction = CreateTaxTransactionForLineTaxBasis((ISAPISaleEvent)saleEvent, lineDataIndex, true, (ISAPITaxCode)taxCode, taxBasisAmount);
                line.TaxTransaction = transaction;
            }

            //Recalculate the taxes of the following lines
            if (dataline + 1 < saleEvent.Lines.Count()) ReapportionBasisTaxes(saleEvent, dataline + 1, true, true, taxCodeMetaData);
            return saleEvent;
        }

        private static void CheckSetTaxParameters(ISaleEvent saleEvent, ISaleEventLineBase line)
        {
            if (saleEvent == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Data_RequiredParameterMissing, "saleEvent is null");
            }

            if (line == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ParameterValueInvalid, "line is null");
            }

            // Membership is checked so that IndexOf in the callers never returns -1 for a line
            // from another sale event.
            if (!saleEvent.Lines.Contains(line))
            {
                throw new HuxleyApplicationException(ExceptionCodes.ParameterValueInvalid, "line is not in this saleEvent");
            }
        }

        #endregion Tax code methods

        #region GetNext..methods

        /// <summary>
        /// Gets The next Event Id for an event and increments for the next sale.
        /// This should be called on order entry screen opening and set for new screen.
        /// </summary>
        /// <returns>
        /// A string containing the Event Id (for the description field)
        /// </returns>
        public string GetNextEventId()
        {
            var companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

            // Which sequence supplies the number depends on the preference for separate sales
            // identifiers; it must match the choice made in OnBeforeUpdateValidation and
            // AllocateEventId.
            return companyPreferences.SeparateSalesIdentifiers
                        ? GetSequenceNumber(IdentifierSequenceEventType.IncSale)
                        : GetSequenceNumber(IdentifierSequenceEventType.InvSale);
        }

        /// <summary>
        /// Gets The next Event Id for an event and increments for the next sale.
        /// This should be called on order entry screen opening and set for new screen.
        /// </summary>
        /// <returns>
        /// A string containing the Event Id (for the description field)
        /// </returns>
        public string GetNextMiscEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.MiscInvSale);
        }

        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            // The unit of work is disposed as soon as the number has been formatted, so the number
            // is taken outside the caller's save.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                var idSeqService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                return idSeqService.GetNextFormattedValue(uow, eventType);
            }
        }

        #endregion GetNext..methods

        #region Id sequence related

        protected override void OnBeforeUpdateValidation(IDataSession ds, ISaleEvent item)
        {
            var companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            IdentifierSequenceEventType sequenceEventType = item.GetIdentifierSequenceEventType(companyPreferences.SeparateSalesIdentifiers);
            var idSeqService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // When the user changes the id, the sequence is moved back to the first loaded id if
            // that id was the last number handed out, so the number can be used again.
            if (((ISAPISaleEvent)item).FirstLoadedEventId != item.EventId)
            {
                idSeqService.SetSequenceValueIfEqualsLastNumber(ds, sequenceEventType, ((ISAPISaleEvent)item).FirstLoadedEventId);
            }

            // An id cleared during editing is given a fresh number from the same session as the
            // save.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = idSeqService.IncrementAndReturnFormattedValue(ds, sequenceEventType);
            }
        }

        protected override void OnBeforeInsertValidation(IDataSession ds, ISaleEvent item)
        {
            AllocateEventId(ds, item);
        }

        private void AllocateEventId(IDataSession ds, ISaleEvent item)
        {
            var companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            IdentifierSequenceEventType sequenceEventType = item.GetIdentifierSequenceEventType(companyPreferences.SeparateSalesIdentifiers);
            var idSeqService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // A supplied id is written into the sequence so that later automatic numbers carry on
            // from it.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = idSeqService.IncrementAndReturnFormattedValue(ds, sequenceEventType);
            }
            else
            {
                idSeqService.SetSequenceValue(ds, sequenceEventType, item.EventId);
            }
        }
        #endregion
        #region Posting
        protected override ISAPIJournalTransaction CreateJournalTransaction(ISaleEvent saleEvent)
        {
            // A sale without enough information posts no journal and is closed on the day it
            // occurred.
            if (IsTooLittleInformation(saleEvent))
            {
                saleEvent.DateClosed = saleEvent.DateOccurred;
                return null;
            }

            // Historical sales post through their own journal path.
            if (saleEvent.IsHistorical)
            {
                return GetHistoricalJournalTransaction(saleEvent);
            }

            // Freight lines with a zero amount are dropped from the journal; all other finance
            // lines are kept even when they are zero.
            List<IFinanceLine> lines = saleEvent.Lines.OfType<IFinanceLine>().Where(
                    x => ((IAmountsLine)x).Amount.Value != 0m || !(x is ISaleEventFreightLine)).ToList();
            return CreateJournalTransaction(saleEvent, SourceJournalType.ARViceInvoice, lines, false);
        }
        #endregion
    }
}
