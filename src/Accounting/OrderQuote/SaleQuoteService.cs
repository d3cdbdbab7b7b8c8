/*
 * Manages sale quotes for a company file: it hands out new line objects, assigns and maintains
 * quote numbers from an identifier sequence, runs the insert, update and delete hooks, and
 * calculates line taxes locally without saving. Insert and update first spread financial-line
 * remainders and record the previous status, then let the base service persist the quote. After
 * that they fill in missing tax-inclusive unit amounts and may write a contact log entry. Most tax
 * setters rebuild a LineData list from the financial lines on each call and compute one line's
 * transaction through the tax service; unless told not to, they then recompute the later lines.
 * Batch inserts pair each quote with the activity slip transaction at the same position, inside a
 * transaction scope that is completed only when the caller accepts the validation outcome.
 */
namespace VALNEVIK.Huxley.Services.Accounting.OrderQuote
{
	//using statements
	using VALNEVIK.Activation.Contract.API.Entities;
	using VALNEVIK.Activation.Contract.API.IServices;
	using VALNEVIK.ActivationFacade.API;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Configuration;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Core.Validation;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Entities.Comparers;
	using VALNEVIK.Huxley.API.Entities.Lines;
	using VALNEVIK.Huxley.API.Entities.TimeBilling;
	using VALNEVIK.Huxley.API.Enums;
	using VALNEVIK.Huxley.API.Services.Accounting;
	using VALNEVIK.Huxley.API.Services.Activation;
	using VALNEVIK.Huxley.API.Services.Business;
	using VALNEVIK.Huxley.API.Services.Core;
	using VALNEVIK.Huxley.API.Services.Entities;
	using VALNEVIK.Huxley.API.Services.EventTemplates;
	using VALNEVIK.Huxley.API.Services.Payments;
	using VALNEVIK.Huxley.API.Services.Printing;
	using VALNEVIK.Huxley.API.Services.RecurringTransaction;
	using VALNEVIK.Huxley.API.Services.TimeBilling;
	using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
	using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Entities.Comparers;
    using VALNEVIK.Huxley.BusinessLayer.Entities.Core;
	using VALNEVIK.Huxley.BusinessLayer.Factories;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
	using VALNEVIK.Huxley.BusinessLayer.Queries.PaymentDue;
	using VALNEVIK.Huxley.BusinessLayer.Queries.SaleInvoice;
	using VALNEVIK.Huxley.BusinessLayer.Utilities;
	using VALNEVIK.Huxley.DataAccessLayer.Data;
	using VALNEVIK.Huxley.Services.API.Core;
	using VALNEVIK.Huxley.Services.API.Core.Validation;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
	using VALNEVIK.Huxley.Services.API.EntityServices.Reports;
	using VALNEVIK.Huxley.Services.API.EntityServices.Reports.ARLive;
	using VALNEVIK.Huxley.Services.API.EntityServices.Reports.Popeye;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Services.API.Entities.Activation;
	using VALNEVIK.Huxley.Services.API.Entities.RecurringTransaction;
	using VALNEVIK.Huxley.Services.API.Entities.TimeBilling;
	using VALNEVIK.Huxley.Services.API.OrderQuotes;
	using VALNEVIK.Huxley.Services.API.Queries.SaleQuote;
	using VALNEVIK.Huxley.Services.API.Reports;
	using VALNEVIK.Huxley.Services.API.Reports.Text;
	using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Accounting.Core;
    using VALNEVIK.Huxley.Services.Accounting.Helpers;
    using VALNEVIK.Huxley.Services.Core;
    using VALNEVIK.Huxley.ServiceModel;
	using VALNEVIK.Huxley.Services.Helpers;
	using VALNEVIK.Huxley.Services.ReportBuilder;
	using VALNEVIK.Huxley.Utilities;
	using VALNEVIK.Huxley.Utilities.Authorization;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	//class definition
	[RegisterProfiledType(typeof(ISaleQuoteService), ProductCode.Accounting, ComplianceRegion.AU)]
	[EndpointContract(typeof(IIntSaleQuoteService))]
	public class SaleQuoteService : BusinessObjectService<ISaleQuote, ISAPISaleQuote>,
		ISAPISaleQuoteService
	{
		/// <summary>
		/// Filled on first use by the SlipTransactionService property and stays null until then.
		/// </summary>
		private ISAPIActivitySlipTransactionService _slipTransactionService;

		/// <summary>
		/// Filled on first use by the CompanyPreferencesService property, so every preference read
		/// in this class goes through one service instance.
		/// </summary>
		private ICompanyPreferencesService _companyPreferencesService;

		/// <summary>
		/// Only passes the company file to the base service; the two service fields are filled
		/// lazily, not here.
		/// </summary>
		public SaleQuoteService(ICompanyFile cf)
			: base(cf)
		{
		}

		#region ISaleQuoteService Members

		/// <summary>
		/// Each GetNew*Line method checks authorization and then asks the sale quote repository for
		/// a new line of the matching kind; this code adds nothing to any quote.
		/// </summary>
		public ISaleQuoteLine GetNewLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewLine();
		}

		public ISaleQuoteItemLine GetNewItemLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewItemLine();
		}

		public ISaleQuoteFinancialLine GetNewFinancialLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewFinancialLine();
		}

        public ISaleQuoteFreightLine GetNewFreightLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewFreightLine();
		}

		public ISaleQuoteSubTotalLine GetNewSubTotalLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewSubTotalLine();
		}

		public ISaleQuoteHeaderLine GetNewHeaderLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewHeaderLine();
		}

		public ISaleQuoteTimeBillingLine GetNewTimeBillingLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewTimeBillingLine();
		}

		public ISaleQuoteMiscellaneousLine GetNewMiscellaneousLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewMiscellaneousLine();
		}

		public ISaleQuoteProfessionalLine GetNewProfessionalLine()
		{
			Authorize();
			return SaleQuoteRepository.GetNewProfessionalLine();
		}

        /// <summary>
        /// Picks the sequence by preference: with separate sales identifiers quotes use their own
        /// series, otherwise the shared transfer series. It calls GetNextFormattedValue, not
        /// IncrementAndReturnFormattedValue, which the insert and update validation hooks use when
        /// they assign a number.
        /// </summary>
        public string GetNextEventId()
		{
			if (this.CompanyPreferencesService.GetPreferences().SeparateSalesIdentifiers)
			{
                return this.GetSequenceNumber(IdentifierSequenceEventType.SaleQuoteSeparated);
			}

            return this.GetSequenceNumber(IdentifierSequenceEventType.SaleQuoteTransfer);
		}

		/// <summary>
		/// Miscellaneous numbers always come from the miscellaneous transfer sequence, with no
		/// check of the separate-identifier preference.
		/// </summary>
		public string GetNextMiscEventId()
		{
			return this.GetSequenceNumber(IdentifierSequenceEventType.MiscellaneousTransfer);
		}

		#endregion

		/// <summary>
		/// Opens a unit of work only for this read and disposes it before the formatted value
		/// reaches the caller.
		/// </summary>
		private string GetSequenceNumber(IdentifierSequenceEventType eventType)
		{
			using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
			{
				return this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile)
					.GetNextFormattedValue(ds, eventType);
			}
		}

		/// <summary>
		/// On update, a quote that already has a number keeps it and the sequence is left alone.
		/// Only a blank or null EventId is filled, by incrementing the sequence for the event type
		/// the quote derives from the separate-identifier preference.
		/// </summary>
		protected override void OnBeforeUpdateValidation(IDataSession ds, ISaleQuote item)
		{
			var companyPreferences = this.CompanyPreferencesService.GetPreferences();
			var eventType =
				item.GetIdentifierSequenceEventType((bool)companyPreferences.SeparateSalesIdentifiers);

			var sequenceService = this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile);
			if (string.IsNullOrEmpty(item.EventId))
			{
				item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds, eventType);
			}
		}

		/// <summary>
		/// Unlike the update hook, this one also handles a supplied number: it is passed to
		/// SetSequenceValue for the same event type. A blank or null number is filled by
		/// incrementing the sequence.
		/// </summary>
		protected override void OnBeforeInsertValidation(IDataSession ds, ISaleQuote item)
		{
			var companyPreferences = this.CompanyPreferencesService.GetPreferences();
			var eventType =
				item.GetIdentifierSequenceEventType((bool)companyPreferences.SeparateSalesIdentifiers);

			var sequenceService = this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile);
			if (string.IsNullOrEmpty(item.EventId))
			{
				item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds, eventType);
			}
			else
			{
				sequenceService.SetSequenceValue(ds, eventType, item.EventId);
			}
		}

		/// <summary>
		/// Pending changes are submitted before the base hook runs. After the base hook, any linked
		/// activity slip transaction is loaded and deleted in the same session, and the quote's
		/// number sequence may then be wound back.
		/// </summary>
		protected override void OnAfterItemDelete(IDataSession ds, ISaleQuote itemThatWasDeleted)
		{
			ds.SubmitChanges();
			base.OnAfterItemDelete(ds, itemThatWasDeleted);

			// ActivitySlipTransactionId is nullable; quotes without a linked slip transaction skip
			// the slip deletion.
			if (itemThatWasDeleted.ActivitySlipTransactionId != null)
			{
				var slipTransaction = this.SlipTransactionService.GetItemById(ds,
					itemThatWasDeleted.ActivitySlipTransactionId.Value);

				this.SlipTransactionService.DeleteItem(ds, slipTransaction);
			}

			var companyPreferences =
				this.CompanyPreferencesService.GetPreferences();

			// The event type comes from the deleted quote, so the rollback looks at the same
			// series the quote was numbered from.
			var eventType =
				itemThatWasDeleted.GetIdentifierSequenceEventType((bool)companyPreferences.SeparateSalesIdentifiers);

			// On delete the sequence is touched only when LinkQuoteToInvoice is on.
			if (companyPreferences.LinkQuoteToInvoice)
			{
				// Decrement the variable preference if the Sale Quote being deleted has a higher number
				this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile)
					.SetSequenceValueIfEqualsLastNumber(ds, eventType, itemThatWasDeleted.EventId);
			}
		}

		/// <summary>
		/// Order matters: remainders are spread over the financial lines and PreviousStatus is
		/// recorded before the base update runs. Missing inclusive unit amounts and the contact log
		/// entry are handled after it.
		/// </summary>
		protected override void OnUpdateItem(IDataSession ds, ISaleQuote item)
		{
			DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<SaleQuoteFinancialLine>(),
				item);

			SetPreviousStatus(item);

			//first update the item
			base.OnUpdateItem(ds, item);

			SetNullInclusiveUnitAmounts(item);
			this.UpdateCardInformation(ds, item);
		}

		/// <summary>
		/// Runs the same steps as OnUpdateItem, plus two steps that only happen on insert: a
		/// numeric quote number is copied into company settings, and a quote made from a template
		/// is passed back to that template service before the template's schedules are rescheduled.
		/// </summary>
		protected override void OnInsertItem(IDataSession ds, ISaleQuote item)
		{
			DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<SaleQuoteFinancialLine>(),
				item);

			SetPreviousStatus(item);

			//first insert the item
			base.OnInsertItem(ds, item);
	
			SetNullInclusiveUnitAmounts(item);

			int intEventId;
			// Only numeric EventIds update LastSaleInvoiceNumber. For example "00042" parses to 42
			// and is stored. A value with letters, or one outside the int range, fails TryParse
			// and leaves the settings unchanged.
			if (int.TryParse(item.EventId, out intEventId))
			{
				var companySettingsService = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);

				var companySettings = companySettingsService.GetSettings();
				companySettings.LastSaleInvoiceNumber = intEventId;
				companySettingsService.SetSettings(companySettings);
			}

			this.UpdateCardInformation(ds, item);

            // -- Sale Quote Template --
            if (item.SourceTemplateId.HasValue)
            {
                // Each created service is cast explicitly to the interface that has the
                // session-taking method used here; an instance that does not implement it makes
                // the cast throw InvalidCastException.
                var saleQuoteTemplateService = (ISAPISaleQuoteTemplateService)Application.CreateService<ISaleQuoteTemplateService>(CompanyFile);
                saleQuoteTemplateService.Save2Template(ds, (ISAPISaleQuote)item);

                var createSaleQuoteFromTemplateActionService = (ISAPICreateSaleQuoteFromTemplateActionService)Application.CreateService<ICreateSaleQuoteFromTemplateActionService>(CompanyFile);
                // Collects every periodic schedule tied to the source template and hands them,
                // with this quote's DateOccurred, to Reschedule.
                var scheduleIds = createSaleQuoteFromTemplateActionService.GetSchedulesByTemplateId(ds, item.SourceTemplateId.Value);

                var periodicScheduleService = (ISAPIPeriodicScheduleService)Application.CreateService<Huxley.API.Services.RecurringTransaction.IPeriodicScheduleService>(CompanyFile);
                periodicScheduleService.Reschedule(ds, scheduleIds, item.DateOccurred);
            }
		}
	    /// <summary>
	    /// Stores the current status as an integer unless the quote is Accepted, so PreviousStatus
	    /// keeps the last status that was not Accepted. Saving with status A and then as Accepted
	    /// leaves PreviousStatus at A. The cast requires the item to be the concrete business-layer
	    /// SaleQuote.
	    /// </summary>
	    internal void SetPreviousStatus(ISaleQuote item)
		{
			if (item.Status != SaleQuoteStatus.Accepted)
			{
				((BusinessLayer.Entities.SaleQuote)item).PreviousStatus = Convert.ToInt32(item.Status);
			}
		}

		/// <summary>
		/// Sets the inclusive null amounts based on existing exclusive properties
		/// </summary>
		/// <param name="saleQuote"></param>
		private static void SetNullInclusiveUnitAmounts(ISaleQuote saleQuote)
		{
			// A quote counts as foreign whenever it has a ForeignCurrencyId. A missing exchange
			// rate is treated as 1, so the divisions below always have a value.
			var isForeign = saleQuote.ForeignCurrencyId.HasValue;
			var exchangeRate = (saleQuote.CurrencyExchangeRate ?? 1m);

			// items
			foreach (var line in saleQuote.Lines.OfType<ISaleQuoteItemLine>())
			{
				// Only item lines whose inclusive unit amount is still null are filled; existing
				// values are kept.
				if (!line.UnitAmountInclusive.HasValue)
				{
					// The formula divides by UnitCount and by (1 - discount/100). A zero count or
					// a 100 percent discount would divide by zero, so both go to the fallback
					// branch, as does a line with no tax transaction.
					if (line.TaxTransaction != null && line.UnitCount != 0 && line.PercentDiscount != 100)
					{
						if (isForeign)
						{
							// Works back from the line total as (amount + tax) / units / (1 -
							// discount/100). For amount 90, tax 9, 2 units and a 10 percent
							// discount this gives 99 / 2 / 0.9 = 55 in the foreign currency.
							line.UnitAmountInclusiveForeign = (line.AmountForeign + line.TaxTransaction.EffectiveTaxAmountForeign) 
								/ line.UnitCount
								/ (1 - line.PercentDiscount / 100);

							// Converts to local currency by dividing by the exchange rate and
							// rounding to 6 places; the 55 above at a rate of 0.5 gives 110.
							line.UnitAmountInclusive = RoundingUtility.Round(line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6);
						}
						else
						{
							// Same formula in local currency, left unrounded.
							line.UnitAmountInclusive = (line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value) / line.UnitCount / (1 - line.PercentDiscount / 100);
						}
					}
					else
					{
						// Without tax or a usable count, the inclusive price is the unit price
						// copied over. In the foreign case the local value uses RoundUnitAmount
						// instead of the fixed 6-place rounding above.
						if (isForeign)
						{
							line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
							line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount((line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate));
						}
						else
						{
							line.UnitAmountInclusive = line.UnitAmount.Value;
						}
					}
				}
			}

			// financial line
			foreach (var line in saleQuote.Lines.OfType<ISaleQuoteLine>())
			{
				// This loop treats zero as well as null as unset. It also checks UnitCount for
				// null and uses PercentDiscount.GetValueOrDefault, because these properties are
				// nullable on this line interface.
				if (line.UnitAmountInclusive == null || line.UnitAmountInclusive == 0)
				{
					// With amount 90, tax 9, UnitCount 2 and a null discount, which counts as 0,
					// the inclusive unit amount is 99 / 2 / 1 = 49.5.
					if (line.TaxTransaction != null && line.UnitCount != null
						&& line.UnitCount != 0 && line.PercentDiscount != new decimal(100))
				    {
				        if (isForeign)
						{
							line.UnitAmountInclusiveForeign = (line.AmountForeign.GetValueOrDefault() + line.TaxTransaction.EffectiveTaxAmountForeign) / line.UnitCount / (1 - line.PercentDiscount.GetValueOrDefault() / 100);
							// Here the foreign result is converted with RoundUnitAmount, while the
							// item-line loop rounds to 6 places.
							line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount((line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate));
						}
						else
						{
							line.UnitAmountInclusive = (line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value) / line.UnitCount / (1 - line.PercentDiscount.GetValueOrDefault() / 100);
						}
					}
					else
					{
						if (isForeign)
						{
							line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
							line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount((line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate));
						}
						else
						{
							line.UnitAmountInclusive = line.UnitAmount;
						}
					}
				}
			}

            // time billing line
            foreach (var line in saleQuote.Lines.OfType<ISaleQuoteTimeBillingLine>())
            {
                // Time billing lines start from UnitAmount, not the line amount, and ignore
                // discount and currency. A unit amount of 100 with tax 10 and 1 unit gives 110.
                if (!line.UnitAmountInclusive.HasValue)
                {
                    if (line.TaxTransaction != null && line.UnitCount != 0)
                    {
                        line.UnitAmountInclusive = (line.UnitAmount.Value + line.TaxTransaction.EffectiveTaxAmount.Value)
                            / line.UnitCount;
                    }
                    else
                    {
                        line.UnitAmountInclusive = line.UnitAmount.Value;
                    }
                }
            }
		}

		/// <summary>
		/// Clears the references held by sale events and sale orders before the base delete, so
		/// neither aggregate still points at this quote id.
		/// </summary>
		protected override void OnBeforeItemDelete(IDataSession ds, ISaleQuote itemToDelete)
		{
			this.DeleteReferencesToQuoteOnAllAggregates(ds, itemToDelete.Id);
			base.OnBeforeItemDelete(ds, itemToDelete);
		}

		/// <summary>
		/// Each service is obtained with an as-cast; when the created service does not implement
		/// the cast interface, that step is skipped without an error.
		/// </summary>
		private void DeleteReferencesToQuoteOnAllAggregates(IDataSession ds, int quoteId)
		{
			var saleEventService =
				this.CompanyFile.Application.CreateService<ISaleEventService>(this.CompanyFile) as ISAPISaleEventService;
			if (saleEventService != null)
			{
				saleEventService.DeleteQuoteReferences(ds, quoteId);
			}

			var saleOrderService =
				this.CompanyFile.Application.CreateService<ISaleOrderService>(this.CompanyFile) as ISAPISaleOrderService;
			if (saleOrderService != null)
			{
				saleOrderService.DeleteQuoteReferences(ds, quoteId);
			}
		}

		private void DeleteReferencesToActivitySlipTransacionOnAllAggregates(IDataSession ds,
			int activitySlipTransactionId)
		{
			var saleEventService = (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);
			saleEventService.DeleteActivitySlipTransactionReferences(ds, activitySlipTransactionId);
		}

		/// <summary>
		/// Writes a contact log entry for the quote's card only when the AutoLogForSales preference
		/// is on. The note holds the quote number and the total of Amount plus EffectiveTaxAmount,
		/// in the current culture's "C" currency format. For amount 100 and tax 10 it shows 110 in
		/// that format.
		/// </summary>
		private void UpdateCardInformation(IDataSession ds, ISaleQuote item)
		{
			if (this.CompanyPreferencesService.GetPreferences().AutoLogForSales)
			{
				// Need to check null here in case the quote is saved without a card
				if (item.CardId != null)
				{
                    var contactLogService = this.CompanyFile.Application.CreateService<ISAPIContactLogService>(this.CompanyFile);
					// CardId is nullable and is cast to int; the null check above makes the cast
					// succeed.
					var contactLogItem = contactLogService.GetNewItem(ds, (int)item.CardId);
					contactLogItem.ContactDate = item.DateOccurred;
					var totalValue = item.Amount.Value + item.EffectiveTaxAmount.Value;
					var formattedValue = totalValue.ToString("C");
					contactLogItem.Notes = string.Format("Quote No. {0} for {1}", item.EventId, formattedValue);

					// Update the card
					contactLogService.InsertItem(ds, contactLogItem, true);
				}
			}
		}

		/// <summary>
		/// Authorizes and then delegates to the session overload with a new unit of work. The card
		/// filter is optional, but the date range always applies.
		/// </summary>
		public IEnumerable<ISaleQuote> GetSaleQuotes(int? cardId, DateTime from, DateTime to)
		{
			this.Authorize();
            using (var ds = this.CompanyFile.GetNewUnitOfWork(true))
			{
				return this.GetSaleQuotes(ds, cardId, from, to);
			}
		}

		/// <summary>
		/// Gets a SaleQuote Adjustment line
		/// </summary>
		/// <returns></returns>
		public ISaleQuoteAdjustmentLine GetNewAdjustmentLine()
		{
			// Same pattern as the other line factories. It builds adjustment lines, which only the
			// tax-inclusive setter accepts.
			this.Authorize();
			return this.SaleQuoteRepository.GetNewAdjustmentLine();
		}

		#region Set Tax Locally
		/// <summary>
		/// Sets Tax without updating the Event database.
		/// </summary>
		/// <param name="saleQuote"></param>
		/// <param name="lineIndex"></param>
		/// <param name="taxCode"></param>
		/// <param name="taxCodeMetaData"></param>
		/// <returns></returns>
		public ISaleQuote SetTaxLocally(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			// Takes the tax-exclusive path, with reapportioning of the following lines switched
			// on.
			return SetTaxLocallyWithReapportion(saleQuote, lineIndex, taxCode, taxCodeMetaData, true);
		}

		/// <summary>
		/// Sets or clears the tax on one financial line, treating its amount as tax exclusive.
		/// Adjustment lines are rejected. Two numberings meet here: lineIndex is a position in
		/// Lines, while the tax service expects a position in the LineData list, which holds only
		/// financial lines.
		/// </summary>
		private ISaleQuote SetTaxLocallyWithReapportion(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, 
			IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			CheckSetTaxParameters(saleQuote, lineIndex);

			// The cast requires the line at lineIndex to be a financial line; any other line type
			// makes it throw.
			var line = (ISaleQuoteFinancialLine)saleQuote.Lines.ElementAt(lineIndex);

			if (typeof(ISaleQuoteAdjustmentLine).IsAssignableFrom(line.GetType()))
			{
				throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter,
							   "An adjustment line must use the other SetTax.");
			}

			var intLineIndex = saleQuote.Lines.IndexOf(line);

			if (taxCode == null)
			{
				line.TaxTransaction = null;
			}
			else
			{
				// LineData ids are positions in Lines. A quote of [header, financial, financial]
				// yields ids 1 and 2, so for lineIndex 2 FindDataLineInEventLines returns 1, the
				// position the tax service works with.
				var lineNo = FindDataLineInEventLines((CreateLineDataList(saleQuote)), intLineIndex);
				var taxTransaction = CreateTaxTransactionForLineTaxExclusive((ISAPISaleQuote)saleQuote, lineNo, true, (ISAPITaxCode)taxCode);
				line.TaxTransaction = taxTransaction;
			}

			// Only lines after this one are recomputed, and only if such a line exists. For the
			// last line the call is skipped, so ReapportionTaxes never receives a start past the
			// end.
			if (reapportionTaxes && (intLineIndex + 1 < saleQuote.Lines.Count()))
			{
				ReapportionTaxes(saleQuote, intLineIndex + 1, true, true, taxCodeMetaData);
			}

			return saleQuote;
		}

        /// <summary>
        /// Tax-inclusive counterpart that also reapportions the following lines.
        /// </summary>
        public ISaleQuote SetTaxLocally(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
			return SetTaxLocallyWithReapportion(saleQuote, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
        }

		/// <summary>
		/// Here taxInclusiveAmount is the line's gross, and the net line amount is derived from it.
		/// Adjustment lines are accepted on this path. They get a transaction built directly by the
		/// tax service from the gross, and no other lines are reapportioned for them.
		/// </summary>
		private ISaleQuote SetTaxLocallyWithReapportion(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount,
			IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			CheckSetTaxParameters(saleQuote, lineIndex);

			var line = (ISaleQuoteFinancialLine)saleQuote.Lines.ElementAt(lineIndex);
			bool isForeign = saleQuote.IsForeignSale;
			decimal exchangeRate = saleQuote.CurrencyExchangeRate ?? 1;

			if (typeof(ISaleQuoteAdjustmentLine).IsAssignableFrom(line.GetType()))
			{
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    // With no tax code, the whole inclusive amount becomes the line amount.
                    SetLineValues(line, isForeign, exchangeRate, taxInclusiveAmount);
                }
                else
				{
					// Sale adjustment lines don't have a TaxTransaction until the tax is set
					var taxService = (ISAPITaxService)CompanyFile.Application.CreateService<ITaxServiceLocal>(CompanyFile);
                    line.TaxTransaction = taxService.CreateTaxTransaction(taxCode, saleQuote.DateOccurred, taxInclusiveAmount, true, true, saleQuote);
				}
			}
			else
			{
				var intLineIndex = saleQuote.Lines.IndexOf(line);
			
				if (taxCode == null)
				{
					line.TaxTransaction = null;
                    SetLineValues(line, isForeign, exchangeRate, taxInclusiveAmount);
				}
				else
				{
					var lineNo = FindDataLineInEventLines((CreateLineDataList(saleQuote)), intLineIndex);
					var taxTransaction = CreateTaxTransactionForLineTaxInclusive((ISAPISaleQuote)saleQuote, lineNo, true, (ISAPITaxCode)taxCode, taxInclusiveAmount);
					line.TaxTransaction = taxTransaction;

					// Net is gross minus tax, taken in the sale's own currency: a gross of 110
					// with tax 10 sets the line to 100. Foreign sales subtract
					// EffectiveTaxAmountForeign so both figures are in one currency. Note that
					// this method uses IsForeignSale, not ForeignCurrencyId.
					var actualAmount = taxInclusiveAmount - (saleQuote.IsForeignSale ? taxTransaction.EffectiveTaxAmountForeign : taxTransaction.EffectiveTaxAmount.Value);
					SetLineValues(line, isForeign, exchangeRate, actualAmount);
				}

				if (reapportionTaxes && (intLineIndex + 1 < saleQuote.Lines.Count()))
				{
					// Reapportions later lines in inclusive mode (isTaxExclusive false). Their
					// gross amounts stay fixed and their net amounts move.
					ReapportionTaxes(saleQuote, intLineIndex + 1, false, true, taxCodeMetaData);
				}				
			}

            return saleQuote;
        }

        /// <summary>
        /// Stores the given amount unchanged; callers pass either a gross or an already netted
        /// amount. For foreign sales the local Amount is that value divided by the exchange rate
        /// and rounded to 2 places, so 110 at a rate of 0.5 gives 220.00.
        /// </summary>
        private void SetLineValues(ISaleQuoteFinancialLine line, bool isForeign, decimal exchangeRate, decimal taxInclusiveAmount)
        {
            if (isForeign)
            {
                line.AmountForeign = taxInclusiveAmount;
                line.Amount.Value = RoundingUtility.Round(taxInclusiveAmount / exchangeRate, 2);
            }
            else
            {
                line.Amount.Value = taxInclusiveAmount;
            }
        }

		/// <summary>
		/// Sets the distribution line tax locally on the Sales using the ISaleQuote supplied. Does not
		/// modify the Sales on the server until GetItemById is called.
		/// </summary>
		/// <param name="saleQuote">The Sale Quote.</param>
		/// <param name="lineIndex">The line to set the tax on (0 based).</param>
		/// <param name="taxCode">The tax code to set.</param>
		public ISaleQuote SetTax(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode)
		{
			// A null tax code skips the reload, and the local setter then clears the line's tax.
			// No tax code metadata dictionary is passed on.
			if (taxCode != null)
			{
				// Always use the database version of the tax code
				taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(taxCode.Id);
			}

            // consumer of API may want to know an opearion to event updates its entities in the local only
            return SetTaxLocally(saleQuote, lineIndex, taxCode, null);
		}

		/// <summary>
		/// Sets the distribution line tax locally on the Sales using the ISaleQuote supplied. Does not
		/// modify the Sales on the server until GetItemById is called.
		/// </summary>
		/// <param name="saleQuote">The Sale Quote.</param>
		/// <param name="lineIndex">The line to set the tax on (0 based).</param>
		/// <param name="taxCode">The tax code to set.</param>
        /// <param name="taxInclusiveAmount">The inclusive amount of the line.</param>
		public ISaleQuote SetTax(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
		{
			// Same reload rule as the other SetTax, then the tax-inclusive local setter with
			// reapportioning on and no metadata.
			if (taxCode != null)
			{
				// Always use the database version of the tax code
				taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(taxCode.Id);
			}

            // consumer of API may want to know an opearion to event updates its entities in the local only
            return SetTaxLocally(saleQuote, lineIndex, taxCode, taxInclusiveAmount, null);
		}

		/// <summary>
		/// Valid indexes run from 0 to Lines.Count - 1. A null quote and an out-of-range index
		/// raise application exceptions with different codes.
		/// </summary>
		private static void CheckSetTaxParameters(ISaleQuote saleQuote, int lineIndex)
		{
			if (saleQuote == null)
			{
				throw new HuxleyApplicationException(ExceptionCodes.ObjectDoesNotExist, "saleQuote is null");
			}
			if (lineIndex < 0 || lineIndex >= saleQuote.Lines.Count)
			{
				throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter,
					"line index is out of range");
			}
		}
		#endregion

		/// <summary>
		/// Adds the card criterion only when a card id is given and always adds the date criterion.
		/// Whether the bounds are inclusive is decided by DateOccurredBetweenCriterion.
		/// </summary>
		public IEnumerable<ISaleQuote> GetSaleQuotes(IDataSession ds, int? cardId, DateTime from, DateTime to)
		{
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            if (cardId.HasValue)
            {
                query.Add(new BusinessLayer.Queries.SaleQuote.CardIdCriterion(cardId.Value));
            }
            query.Add(new BusinessLayer.Queries.SaleQuote.DateOccurredBetweenCriterion(from, to));

            return ((ISaleQuoteRepository)Repository).GetItems(ds, query);
        }

        /// <summary>
        /// Taken from the repository factory on every access and cast to the sale quote repository;
        /// nothing is cached.
        /// </summary>
        private ISaleQuoteRepository SaleQuoteRepository
		{
			get { return (ISaleQuoteRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>(); }
		}

		/// <summary>
		/// Answers whether any quote uses the shipping method by counting matching quotes and
		/// testing for more than zero.
		/// </summary>
		public bool HasQuotesReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
		{
			var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
			query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteShippingMethodIdCriterion(shippingMethodId));
			return ((ISaleQuoteRepository)Repository).GetItemCount(ds, query) > 0;
		}

        /// <summary>
        /// Same count-based check for the referral source.
        /// </summary>
        public bool HasQuotesReferenceReferralSourceId(IDataSession ds, int referralSourceId)
        {
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteReferralSourceIdCriterion(referralSourceId));
            return ((ISaleQuoteRepository)Repository).GetItemCount(ds, query) > 0;
		}

		/// <summary>
		/// Returns the repository's matches directly, without authorization or its own session.
		/// </summary>
		public IEnumerable<ISAPISaleQuote> GetSaleQuoteBySalesPersonId(IDataSession ds, int salesPersonId)
		{
			var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
			query.Add(new BusinessLayer.Queries.SaleQuote.SalesPersonIdCriterion(salesPersonId));
			return ((ISaleQuoteRepository)Repository).GetItems(ds, query);
		}

		/// <summary>
		/// Uses the repository's job-specific count rather than a query object.
		/// </summary>
		public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
		{
			return SaleQuoteRepository.GetSaleQuotesByJobIdCount(ds, jobId) > 0;
		}

		/// <summary>
		/// Clears JobId only on financial lines that point at this job; other lines and jobs are
		/// untouched. Every quote the repository returns is then passed to
		/// UpdateItemWithNoValidation, even if none of its lines changed.
		/// </summary>
		public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
		{
			foreach (var saleQuote in SaleQuoteRepository.GetSaleQuotesByJobId(ds, jobId).ToListWithCheck())
			{
				foreach (var line in saleQuote.Lines.OfType<ISaleQuoteFinancialLine>())
				{
					if (line.JobId == jobId)
					{
						line.JobId = null;
					}
				}
				UpdateItemWithNoValidation(ds, saleQuote);
			}
		}

        /// <summary>
        /// The check here and the private lookup below share one category criterion; removal clears
        /// CategoryId on every match and saves each quote in turn.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteCategoryIdCriterion(categoryId));
            return SaleQuoteRepository.GetItemCount(ds, query) > 0;
        }

        private IEnumerable<ISAPISaleQuote> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteCategoryIdCriterion(categoryId));
            return SaleQuoteRepository.GetItems(ds, query);
        }

        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var saleQuote in GetEventsReferenceCategoryId(ds, categoryId).ToListWithCheck())
            {
                saleQuote.CategoryId = null;
                UpdateItemWithNoValidation(ds, saleQuote);
            }
        }

        /// <summary>
        /// Uses HasAnyItems rather than a count, unlike most of the neighbouring checks.
        /// </summary>
        public bool HasQuotesReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteAccountIdCriterion(accountId));
            return SaleQuoteRepository.HasAnyItems(ds, query);
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
            query.Add(new BusinessLayer.Queries.SaleQuote.SaleQuoteCardIdCriterion(cardId));
            return SaleQuoteRepository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// True when the repository returns at least one quote linked to the slip transaction.
        /// </summary>
        public bool HasReferenceForActivitySlipTransactionId(IDataSession ds, int activitySlipTransactionId)
		{
			return SaleQuoteRepository.GetSaleQuotesByActivitySlipTransactionId(ds, activitySlipTransactionId).Any();
		}

        /// <summary>
        /// Delegates to the repository, which removes the template reference from quotes with this
        /// source template id.
        /// </summary>
        public void RemoveSaleQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId)
        {
            ((ISaleQuoteRepository)Repository).RemoveSaleQuoteTemplateReferenceBySourceTemplateId(ds, sourceTemplateId);
        }
        #region Sales Tax

        /// <summary>
        /// Returns the position in lineData of the entry whose LineId equals lineNo, or -1 when
        /// none matches, as List.FindIndex does; a non-financial line therefore maps to -1.
        /// </summary>
        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, delegate(LineData l)
            {
                return l.LineId == lineNo;
            });
        }

        /// <summary>
        /// Sets the distribution line tax locally on the Sales using the ISaleEvent supplied. Does not
        /// modify the Sales on the server until GetItemById is called.
        /// </summary>
        /// <param name="saleQuote">The Sale Quote.</param>
        /// <param name="lineIndex">The line to set the tax on (0 based).</param>
        /// <param name="taxCode">The tax code to set.</param>
        /// <param name="taxBasisAmount">The basis amount.</param>
        public ISaleQuote SetTaxBasePriceLocally(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
			// Sets tax on a line whose amount is the tax basis. The line is flagged IsTaxBasePrice
			// and its transaction is computed from taxBasisAmount. Then only later lines that are
			// also basis-priced are reapportioned, in exclusive mode.
			var line = (ISaleQuoteFinancialLine)saleQuote.Lines.ElementAt(lineIndex);

            // This overload checks that the fetched line belongs to Lines, not that the index is
            // in range.
            CheckSetTaxParameters(saleQuote, line);

            if (typeof(ISaleQuoteAdjustmentLine).IsAssignableFrom(line.GetType()))
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter,
                               "An adjustment line must use the other SetTax.");
            }

			var intLineIndex = saleQuote.Lines.IndexOf(line);

			if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                ((ISAPISaleQuoteFinancialLine)line).IsTaxBasePrice = true;
				var lineNo = FindDataLineInEventLines((CreateLineDataList(saleQuote)), intLineIndex);
				var taxTransaction = CreateTaxTransactionForLineTaxBasis((ISAPISaleQuote)saleQuote, lineNo, true, (ISAPITaxCode)taxCode, taxBasisAmount);
                line.TaxTransaction = taxTransaction;
            }

            // Ordinary taxed lines after this one keep their transactions; only basis-priced ones
            // are recomputed.
            if (intLineIndex + 1 < saleQuote.Lines.Count())
			{
				ReapportionBasisTaxes(saleQuote, intLineIndex + 1, true, true, taxCodeMetaData);
			}

            return saleQuote;
        }

        /// <summary>
        /// Sets the distribution line tax locally on the Sales using the ISaleQuote supplied. Does not
        /// modify the Sales on the server until GetItemById is called.
        /// </summary>
        /// <param name="saleQuote">The Sale Quote.</param>
        /// <param name="lineIndex">The line to set the tax on (0 based).</param>
        /// <param name="taxCode">The tax code to set.</param>
        /// <param name="taxBasisAmount">The tax included amount. This will set the amount of the line, as well as the basis.</param>
        public ISaleQuote SetTaxBasePrice(ISaleQuote saleQuote, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount)
        {
            // Reloads the tax code by id when one is given and passes no metadata, as the other
            // SetTax methods do.
            if (taxCode != null)
            {
                // Always use the database version of the tax code
                taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(taxCode.Id);
            }

            // API consumer could be interested in knowing that an action performed confirms in having line item updated in local copy
            return SetTaxBasePriceLocally(saleQuote, lineIndex, taxCode, taxBasisAmount, null);
        }

        /// <summary>
        /// Checks the quote, its Lines collection and the line's membership, each with its own
        /// message.
        /// </summary>
        private static void CheckSetTaxParameters(ISaleQuote saleQuote, ISaleQuoteLineBase line)
        {
            if (saleQuote == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ObjectDoesNotExist, "saleQuote is null");
            }

            if (saleQuote.Lines == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ObjectDoesNotExist, "line is null");
            }

            if (!saleQuote.Lines.Contains(line))
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidParameter,
                    "line is not in this saleEvent");
            }
        }

		/// <summary>
        /// Creates a tax transaction for a line on an sale event.
        /// </summary>
        /// <param name="saleQuote"></param>
        /// <param name="lineNo"></param>
        /// <param name="isCollected"></param>
        /// <param name="taxCode"></param>
		///  <exception cref="System.ArgumentNullException">If saleEvent or taxCode is null.</exception>
		/// <exception cref="System.ArgumentException">If the line number is invalid.</exception>
        /// <returns>A tax transaction.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode)
        {
            // Each CreateTaxTransactionFor* method checks its arguments and rebuilds LineData from
            // the current lines, so earlier edits are seen. It then forwards the whole list, the
            // quote date and the quote itself to the tax service. lineNo is a position in that
            // LineData list, not in Lines.
            CheckCreateTaxTransactionForLineParameters(lineNo, saleQuote, taxCode);

            var lines = CreateLineDataList(saleQuote);
            return ((ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxExclusive(lines, lineNo, saleQuote.DateOccurred, isCollected, taxCode, saleQuote);
        }

        /// <summary>
        /// taxInclusiveAmount is passed to the tax service as the line's gross amount.
        /// </summary>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, saleQuote, taxCode);

            var lines = CreateLineDataList(saleQuote);
            return ((ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxInclusive(lines, lineNo, saleQuote.DateOccurred, isCollected, taxCode, taxInclusiveAmount, saleQuote);
        }

        /// <summary>
        /// Creates a tax transaction for a line on an sale event.based on its Tax Basis
        /// </summary>
        /// <param name="saleQuote"></param>
        /// <param name="lineNo"></param>
        /// <param name="isCollected"></param>
        /// <param name="taxCode"></param>
        /// <param name="taxBasis"></param>
        /// <exception cref="System.ArgumentNullException">If saleQuote or taxCode is null.</exception>
        /// <exception cref="System.ArgumentException">If the line number is invalid.</exception>
        /// <returns>A tax transaction.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxBasis(ISAPISaleQuote saleQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxBasis)
        {
            // taxBasis is passed to the tax service as the basis amount for the line.
            CheckCreateTaxTransactionForLineParameters(lineNo, saleQuote, taxCode);

            var lines = CreateLineDataList(saleQuote);
            return ((ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile)).CreateTaxTransactionForLineTaxBasis(lines, lineNo, saleQuote.DateOccurred, isCollected, taxCode, taxBasis, saleQuote);
        }

        /// <summary>
        /// General pre-condition checks for tax transaction calculations.
        /// </summary>
        /// <param name="lineNo"></param>
        /// <param name="saleQuote"></param>
        /// <param name="taxCode"></param>
        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, ISaleQuote saleQuote, ISAPITaxCode taxCode)
        {
            // lineNo may be at most Lines.Count - 1. LineData never has more entries than Lines,
            // so this check is an upper bound, not an exact match.
            if (lineNo > saleQuote.Lines.Count - 1)
            {
                throw new ArgumentException("Invalid line number");
            }
            if (saleQuote == null)
            {
                throw new ArgumentNullException("saleQuote");
            }
            if (taxCode == null)
            {
                throw new ArgumentNullException("taxCode");
            }
        }

        /// <summary>
        /// Create the list of LineData structure from the sale event lines.
        /// </summary>
        /// <param name="saleQuote"></param>
        /// <returns></returns>
        private static List<LineData> CreateLineDataList(ISaleQuote saleQuote)
        {
            // LineId counts every line in Lines, but only financial lines are added, so ids can
            // have gaps. A quote of [header, financial] gives one entry with LineId 1.
            var lineData = new List<LineData>();

            int lineIndex = 0;
			var isForeign = saleQuote.ForeignCurrencyId.HasValue;
            foreach (var line in saleQuote.Lines)
            {
                if (typeof(ISAPISaleQuoteFinancialLine).IsAssignableFrom(line.GetType()))
                {
					var lineToAdd = CreateLineData((ISAPISaleQuoteFinancialLine)line, lineIndex, isForeign);
                    if (lineToAdd != null)
                    {
                        lineData.Add(lineToAdd);
                    }
                }
                lineIndex++;
            }
            return lineData;
        }
        /// <summary>
        /// Item lines contribute their UnitCount; every other financial line counts as 1. The
        /// amount is the foreign amount for foreign sales and the local amount otherwise, and a
        /// missing AccountId becomes 0. IsTaxBasisLine copies the line's IsTaxBasePrice flag.
        /// </summary>
        private static LineData CreateLineData(ISaleQuoteFinancialLine line, int lineIndex, bool isForeign = false)
        {
            var unitCount = 1.0m;
            var itemLine = line as ISaleQuoteItemLine;
            if (itemLine != null)
            {
                unitCount = itemLine.UnitCount;
            }

            var lineData = new LineData(lineIndex, 
				line.AccountId.GetValueOrDefault(),
				isForeign ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value, 
                unitCount,
                line.TaxTransaction, false) { IsTaxBasisLine = ((ISAPISaleQuoteFinancialLine)line).IsTaxBasePrice};
            return lineData;
        }

        /// <summary>
        /// Reapportions taxes for all lines starting from the line specified. 
        /// </summary>
        /// <param name="saleQuote">The saleQuote for which to reapportion the taxes.</param>
        /// <param name="startingFromLineNumber">The starting line number.</param> 
        /// <param name="isTaxExclusive">Whether reapportionment should be tax exclusive or tax inclusive.</param>
        /// <param name="isCollected">Whether the tax collected.</param>
		/// <param name="taxCodeMetaData">A support to look for Metadata in Database for only temporary.</param>
        /// <exception cref="System.ArgumentNullException">If saleQuote is null.</exception>
        /// <exception cref="System.ArgumentException">If the line number is invalid.</exception>
        private void ReapportionTaxes(ISaleQuote saleQuote, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // startingFromLineNumber must lie between 0 and Lines.Count - 1. Each later financial
            // line that has a tax transaction and is not basis-priced is recomputed, and one tax
            // service instance serves them all.
            if (startingFromLineNumber + 1 > saleQuote.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }
            if (saleQuote == null)
            {
                throw new ArgumentNullException("saleQuote");
            }

			var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);

            // Lines are handled in order and each recompute rebuilds LineData, so a change to one
            // line is visible when the next line is calculated.
            for (var l = startingFromLineNumber; l < saleQuote.Lines.Count; l++)
            {
                if (typeof(ISAPISaleQuoteFinancialLine).IsAssignableFrom(saleQuote.Lines[l].GetType()))
                {
                    var currentLine = saleQuote.Lines[l] as ISAPISaleQuoteFinancialLine;
					if (currentLine != null && currentLine.TaxTransaction != null && !currentLine.IsTaxBasePrice)
                    {
						ReapportionTaxesForLine(saleQuote,
							currentLine, 
							l, 
							isTaxExclusive,
							isCollected,
							taxService,
							taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Reapportions taxes for all lines starting from the line specified. 
        /// </summary>
        /// <param name="saleQuote">The saleQuote for which to reapportion the taxes.</param>
        /// <param name="startingFromLineNumber">The starting line number.</param>
        /// <param name="isTaxExclusive">Whether reapportionment should be tax exclusive or tax inclusive.</param>
        /// <param name="isCollected">Whether the tax collected.</param>
		/// <param name="taxCodeMetaData">A support to look for Metadata in Database for only temporary.</param>
        /// <exception cref="System.ArgumentNullException">If saleQuote is null.</exception>
        /// <exception cref="System.ArgumentException">If the line number is invalid.</exception>
        private void ReapportionBasisTaxes(ISaleQuote saleQuote, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Mirror of ReapportionTaxes that picks only basis-priced lines with a tax
            // transaction.
            if (startingFromLineNumber + 1 > saleQuote.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }
            if (saleQuote == null)
            {
                throw new ArgumentNullException("saleQuote");
            }

			var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);

            for (var l = startingFromLineNumber; l < saleQuote.Lines.Count; l++)
            {
                if (typeof(ISAPISaleQuoteFinancialLine).IsAssignableFrom(saleQuote.Lines[l].GetType()))
                {
                    var currentLine = saleQuote.Lines[l] as ISAPISaleQuoteFinancialLine;
                    if (currentLine != null && currentLine.TaxTransaction != null && currentLine.IsTaxBasePrice)
                    {
						ReapportionTaxesForLine(saleQuote,
							currentLine, 
							l, 
							isTaxExclusive,
							isCollected,
							taxService,
							taxCodeMetaData);
                    }
                }
            }
        }

		/// <summary>
		/// Recomputes one line's tax. lineNumber is an index into Lines and is converted to the
		/// LineData position. The tax code comes from the line's existing transaction, with
		/// taxCodeMetaData passed along.
		/// </summary>
		private void ReapportionTaxesForLine(ISaleQuote saleQuote, ISaleQuoteFinancialLine currentSaleLine,
			int lineNumber, bool isTaxExclusive, bool isCollected, ISAPITaxService taxService,
			IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			var lines = CreateLineDataList(saleQuote);
			var currentLineTransaction = currentSaleLine.TaxTransaction;
			var lineNo = FindDataLineInEventLines((lines), lineNumber);

			// Exclusive mode keeps the line amount and only refreshes the tax component amounts.
			if (isTaxExclusive)
			{
				CopyComponentAmounts(taxService.CreateTaxTransactionForLineTaxExclusive(lines, lineNo, saleQuote.DateOccurred,
					isCollected, currentLineTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData), saleQuote),
					currentLineTransaction);
			}
			else
			{
				// Inclusive mode holds the line's gross fixed. The gross is the current amount
				// plus the current tax, and a new transaction is built for it. The net then
				// becomes gross minus the new tax: amount 100 with tax 10 gives 110, and a new tax
				// of 12 leaves the line at 98.
				var isForeign = saleQuote.IsForeignSale;
				decimal exchangeRate = saleQuote.CurrencyExchangeRate ?? 1;
				decimal amount;

				if (isForeign)
				{
					amount = currentSaleLine.AmountForeign.GetValueOrDefault() + currentSaleLine.TaxTransaction.EffectiveTaxAmountForeign;
				}
				else
				{
					amount = currentSaleLine.Amount.Value + currentSaleLine.TaxTransaction.EffectiveTaxAmount.Value;
				}

				var transaction = taxService.CreateTaxTransactionForLineTaxInclusive(lines,
					lineNo,
					saleQuote.DateOccurred,
					isCollected,
					currentLineTransaction.GetTaxCodeByIdFromTransaction(CompanyFile, taxCodeMetaData),
					amount,
					saleQuote);

				CopyComponentAmounts(transaction, currentLineTransaction);

				if (isForeign)
				{
					currentSaleLine.AmountForeign = amount - transaction.EffectiveTaxAmountForeign;
					// The local amount follows from the new foreign net, rounded to 2 places as in
					// SetLineValues.
					currentSaleLine.Amount.Value = RoundingUtility.Round(currentSaleLine.AmountForeign.GetValueOrDefault() / exchangeRate, 2);
				}
				else
				{
					currentSaleLine.Amount.Value = amount - transaction.EffectiveTaxAmount.Value;
				}
			}
		}

        /// <summary>
        /// Sets the transaction component amounts in the target object to match the source object components.
        /// </summary>
        /// <param name="taxTransaction"></param>
        /// <param name="currentLineTransaction"></param>
        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            // Writes each new component's amounts onto the component with the same TaxCodeId in
            // the line's existing transaction, so the line keeps its own transaction object.
            // Single throws when that transaction has no such component or more than one.
            foreach (var currentComponent in taxTransaction.Component)
            {
                var itemToSet = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);
                // Only differing values are written; the local amount is changed through
                // Amount.Value on the existing object.
                if (itemToSet.Amount != currentComponent.Amount)
                {
                    itemToSet.Amount.Value = currentComponent.Amount.Value;
                }
                if (itemToSet.AmountForeign != currentComponent.AmountForeign)
                {
                    itemToSet.AmountForeign = currentComponent.AmountForeign;
                }
            }
        }

        #endregion
        /// <summary>
		/// Deletes the given item from the system.
		/// <b>Do not call this method directly</b> - use DeleteItem in static preference
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="item">The item to delete.</param>
		/// <param name="result">A list of validation errors why this item couldn't be deleted.</param>
		/// <returns>True if this item was successfully deleted from the system, otherwise false.</returns>
		public override bool DeleteItem(IDataSession ds, ISaleQuote item, out IEnumerable<IValidationResult> result)
		{
		    // Removes sale event references to the quote before the base delete runs, whatever the
		    // base delete then returns.
		    RemoveSaleQuoteReference(ds, item);

			return base.DeleteItem(ds, item, out result);
		}
		private void RemoveSaleQuoteReference(IDataSession ds, IBusinessObject itemToDelete)
		{
			CompanyFile.Application.CreateService<ISAPISaleEventService>(CompanyFile).DeleteQuoteReferences(ds, itemToDelete.Id);
		}

        #region Update Document Action for SalesInspector

        /// <summary>
        /// Opens a transaction scope and a summary session, applies the action to every id,
        /// submits, and completes the scope. If any step throws, Complete is not reached.
        /// </summary>
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            using(var it = new HuxleyTransactionScope((ISAPIConnection)CompanyFile.Connection))
            {
                using (var ds = this.CompanyFile.GetSummaryDataSession(false))
                {
                    this.UpdateDocumentAction(ds, ids, documentActionPerformed);
                    ds.SubmitChanges();
                }

                it.Complete();
            }
        }

        /// <summary>
        /// Verify if sale quote by invoice no is exists.
        /// </summary>
        /// <param name="invoiceNo">Invoice no.</param>
        /// <returns>True if it exists sale quote record, otherwise false.</returns>
        public bool HasQuoteRecord(string invoiceNo)
        {
            // Authorizes, then matches quotes by invoice number through InvoiceNumberCriterion and
            // reports whether any exist.
            this.Authorize();
            using (var summaryDb = this.CompanyFile.GetSummaryDataSession(true))
            {
                var saleQuote = new BusinessLayer.Queries.SaleQuote.SaleQuoteQuery();
                saleQuote.Add(new BusinessLayer.Queries.SaleQuote.InvoiceNumberCriterion(invoiceNo));
                return ((ISaleQuoteRepository)this.Repository).HasAnyItems(summaryDb, saleQuote);
            }
        }
        /// <summary>
        /// Bulk update carried out by the repository for all given ids, without submitting; the
        /// session-less overload submits.
        /// </summary>
        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            SaleQuoteRepository.UpdateDocumentAction(ds, eventIds, documentActionPerformed);
		}

		#endregion

		/// <summary>
		/// Gets the activity slip transaction service
		/// </summary>
		private ISAPIActivitySlipTransactionService SlipTransactionService
		{
			// Created once and cached. The as-cast yields null for a service that lacks the cast
			// interface, and because ?? stores only what it assigns, a null result makes the
			// creation run again on every access.
			get
			{
				return _slipTransactionService ??
					   (_slipTransactionService = CompanyFile.Application.CreateService<IActivitySlipTransactionService>(CompanyFile) as
					   ISAPIActivitySlipTransactionService);
			}
		}

		/// <summary>
		/// Gets the company preferences service
		/// </summary>
		private ICompanyPreferencesService CompanyPreferencesService
		{
			// Created on first access and reused for later preference reads.
			get
			{
				return this._companyPreferencesService ??
						(this._companyPreferencesService = this.CompanyFile.Application.CreateService<ICompanyPreferencesService>(this.CompanyFile));
			}
		}

		/// <summary>
		/// Inserts the specified items into the system.
		/// </summary>
		/// <param name="items">The item to insert.</param>
		/// <returns>The created items with assigned keys</returns>
		public override IEnumerable<ISaleQuote> InsertItems(IEnumerable<ISaleQuote> items)
		{
			// Ignores warnings, discards the validation results and passes no slip transactions.
			IEnumerable<IValidationResult> ignored;
			return this.InsertItemsWithActivitySlipTransactions(items, out ignored, null, true);
		}

		/// <summary>
		/// Inserts the specified items into the system.
		/// </summary>
		/// <param name="items">The item to insert.</param>
		/// <param name="validationResults">A list of validation errors why this item couldn't be inserted.</param>
		/// <returns>The created items with assigned keys</returns>
		public override IEnumerable<ISaleQuote> InsertItems(IEnumerable<ISaleQuote> items, out IEnumerable<IValidationResult> validationResults)
		{
			// Does not ignore warnings, so any warning result leads to an empty return.
			return this.InsertItemsWithActivitySlipTransactions(items, out validationResults, null, false);
		}

		/// <summary>
		/// Inserts the specified items into the system.
		/// </summary>
		/// <param name="items">The items to insert.</param>
		/// <param name="validationResults">A list of validation errors why items couldn't be inserted.</param>
		/// <param name="ignoreWarnings">Whether to ignore warning level validation messages.</param>
		/// <returns>The created items with assigned keys.</returns>
		protected internal override IEnumerable<ISaleQuote> InsertItems(IEnumerable<ISaleQuote> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
		{
			return this.InsertItemsWithActivitySlipTransactions(items, out validationResults, null, ignoreWarnings);
		}

		/// <summary>
		/// Inserts inside a transaction scope. When warnings are not ignored and any result is a
		/// warning, the method returns an empty sequence before Complete is called, so the scope is
		/// disposed uncompleted.
		/// </summary>
		private IEnumerable<ISaleQuote> InsertItemsWithActivitySlipTransactions(IEnumerable<ISaleQuote> items, out IEnumerable<IValidationResult> validationResults, 
			IEnumerable<IActivitySlipTransaction> slipTransactions, bool ignoreWarnings)
		{
			Authorize();

			IList<ISaleQuote> insertedItems = new List<ISaleQuote>();
			using (var it = new HuxleyTransactionScope((ISAPIConnection)CompanyFile.Connection))
			{
				PerformInsertItems(items, slipTransactions, out validationResults, insertedItems, ignoreWarnings);

				if (!ignoreWarnings)
				{
					if (validationResults.Any(x => x.Severity == Severity.Warning))
					{
						return Enumerable.Empty<ISaleQuote>();
					}
				}

				it.Complete();
				return insertedItems;
			}
		}

		/// <summary>
		/// Inserts the quotes in one summary session, pairing the quote at position i with the slip
		/// transaction at position i. Each slip is inserted and submitted before its quote, so the
		/// new slip Id can be stored on the quote. Results from slips and quotes are gathered into
		/// one list.
		/// </summary>
		private void PerformInsertItems(IEnumerable<ISaleQuote> items, IEnumerable<IActivitySlipTransaction> slipTransactions,
			out IEnumerable<IValidationResult> validationResults, IList<ISaleQuote> insertedItems, bool ignoreWarnings)
		{
			var vr = new List<IValidationResult>();
			validationResults = vr;

            using (var ds = this.CompanyFile.GetSummaryDataSession(false))
			{
				var i = 0;
				foreach (var item in items)
				{
					// Count() and ElementAt(i) walk the sequence again on each pass. Surplus slips
					// are ignored and quotes past the slip count get none: with two quotes and one
					// slip, only the first quote is linked.
					if (slipTransactions != null && slipTransactions.Count() > i)
					{
						IEnumerable<IValidationResult> validationResults1;
						IActivitySlipTransaction slipTransaction;

						// When warnings are ignored, the slip's validation results are not
						// collected.
						if (ignoreWarnings)
						{
							slipTransaction = this.SlipTransactionService.InsertItem(ds, slipTransactions.ElementAt(i), true);
						}
						else
						{
							slipTransaction = this.SlipTransactionService.InsertItem(ds, slipTransactions.ElementAt(i), true, out validationResults1);
							if (validationResults1 != null)
							{
								vr.AddRange(validationResults1);
							}
						}
						ds.SubmitChanges();

						item.ActivitySlipTransactionId = slipTransaction.Id;
					}
					i++;
					IEnumerable<IValidationResult> itemValidationResults;
					// A null return is left out of insertedItems, but its validation results are
					// still kept.
					ISaleQuote saleQuote = InsertItem(ds, item, true, out itemValidationResults, ignoreWarnings, true);
					if (itemValidationResults != null)
					{
						vr.AddRange(itemValidationResults);
					}

					if (saleQuote != null)
						insertedItems.Add(saleQuote);    
				}
				// Final submit for all quotes inserted in this session.
				ds.SubmitChanges();
			}
		}
		
		/// <summary>
		/// Inserts the specified sale quotes, each with the activity slip transaction at the same position.
		/// </summary>
		/// <param name="saleQuotes">The sale quotes to insert.</param>
		/// <param name="slipTransactions">The activity slip transactions to insert.</param>
		/// <returns>The created items with assigned keys.</returns>
		public IEnumerable<ISaleQuote> InsertItemsWithActivitySlipTransactions(IEnumerable<ISaleQuote> saleQuotes, IEnumerable<IActivitySlipTransaction> slipTransactions)
		{
			// Variant with no validation output: each quote goes through the plain InsertItem
			// call, and the scope is completed whenever no exception escapes.
			Authorize();

			using (var it = new HuxleyTransactionScope((ISAPIConnection)CompanyFile.Connection))
			{
				var items = PerformInsertItems(saleQuotes, slipTransactions);

				it.Complete();
			    return items;
			}
		}

		/// <summary>
		/// Same positional pairing as the other PerformInsertItems: slip i is inserted and
		/// submitted first, and its Id is copied onto quote i.
		/// </summary>
		private IEnumerable<ISaleQuote> PerformInsertItems(IEnumerable<ISaleQuote> items, IEnumerable<IActivitySlipTransaction> slipTransactions)
		{
			IList<ISaleQuote> insertedItems = new List<ISaleQuote>();
		    using (var ds = this.CompanyFile.GetSummaryDataSession(false))
			{
				var i = 0;
				foreach (var item in items)
				{
					if (slipTransactions != null && slipTransactions.Count() > i)
					{
						IActivitySlipTransaction slipTransaction;

						slipTransaction = this.SlipTransactionService.InsertItem(ds, slipTransactions.ElementAt(i), true);
						ds.SubmitChanges();

						item.ActivitySlipTransactionId = slipTransaction.Id;
					}
					i++;
					var insItem = InsertItem(ds, item, true);

					if (insItem != null)
					{
						insertedItems.Add(insItem);
					}
				}
				ds.SubmitChanges();
			}
		    return insertedItems;
		}


		/// <summary>
		/// Validates first. Any error throws a validation exception carrying all results. Any other
		/// result, such as a warning, returns null without updating. Only an empty result list
		/// leads to the update.
		/// </summary>
		public ISaleQuote UpdateItem(ISaleQuote saleQuote, out IEnumerable<IValidationResult> validationResults)
		{
			validationResults = Validate(saleQuote);
			if (validationResults.Any(x => x.Severity == Severity.Error))
			{
				throw new HuxleyValidationException(validationResults);
			}

			if (validationResults.Any())
			{
				return null;
			}

			return UpdateItem(saleQuote);
		}

		/// <summary>
		/// ToList runs the query before the summary session is disposed, so callers get the
		/// projections already loaded.
		/// </summary>
		public IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(int saleQuoteId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				return ((ISaleQuoteRepository)Repository).GetSaleQuoteLines(ds, saleQuoteId).ToList();
			}
		}

		/// <summary>
		/// Lets callers set reapportionTaxes for the tax-exclusive setter; the other overloads
		/// always pass true.
		/// </summary>
		public ISaleQuote SetTaxLocally(ISaleQuote aggregateEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
		}

		/// <summary>
		/// Tax-inclusive counterpart with an explicit reapportionTaxes flag.
		/// </summary>
		public ISaleQuote SetTaxLocally(ISaleQuote aggregateEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount,
			IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, reapportionTaxes);
		}
	}
}
