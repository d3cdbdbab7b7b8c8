/*
 * Business rules for general accounting events: each casts the object to the event type, inspects
 * its lines, and on failure sets args.Result.Code and returns false. Tax rules resolve tax codes
 * by id through the validation context. The balance rule chooses local or foreign amounts from
 * whether the event has a foreign currency. The credit/debit rule examines only journals whose
 * line amounts are all zero.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class GeneralAccountingEventValidation
	{
		/// <summary>
		/// Determines whether the event has more than one luxury car tax, as only one is permitted.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidationEventHasOneLuxuryCarTax(object businessObject, BusinessRuleArgs args)
		{
			var ds = args.DataSession;
			var businessEvent = (IGeneralAccountingEvent)businessObject;
			if (HasMultipleLuxuryCarTax(ds, businessEvent.Lines, args.Context))
			{
				args.Result.Code = ValidationCodes.UnableToPerformThisActionAsThisTaskWillResultInTwoThresholdTaxTransactions;
				return false;
			}

			return true;
		}

		/// <summary>
		/// The lines are copied into a list and scanned from the end, counting taxable lines whose
		/// tax transaction uses a threshold tax code; the scan stops at the second match. Lines
		/// that are not ITaxableLine or that have no tax transaction are not counted.
		/// </summary>
		private static bool HasMultipleLuxuryCarTax(VALNEVIK.Huxley.API.Core.IDataSession dataSession, IEnumerable<IBusinessEventLine> businessEventLines, IValidationContext context)
		{
			int i = 0;
			List<IBusinessEventLine> enumeratedEventLines = new List<IBusinessEventLine>(businessEventLines.ToArray());
			for (int j = enumeratedEventLines.Count - 1; j >= 0; j--)
			{
				ITaxableLine line = enumeratedEventLines[j] as ITaxableLine;
				if (line != null && line.TaxTransaction != null && TaxCodeContainsLuxuryCarTax(dataSession, line.TaxTransaction.TaxCodeId, context))
				{
					i++;
				}
				if (i > 1)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A tax code id that resolves to null is treated as not being a threshold tax.
		/// </summary>
		private static bool TaxCodeContainsLuxuryCarTax(VALNEVIK.Huxley.API.Core.IDataSession ds, int taxCodeId, IValidationContext context)
		{
			var taxCode = context.GetObjectById<ISAPITaxCodeService, ITaxCode>(ds, taxCodeId);

			if (taxCode != null && taxCode.IsThresholdTax)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the event balance is zero
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidationBalanceTransacton(object businessObject, BusinessRuleArgs args)
		{
			var gaEvent = (IGeneralAccountingEvent)businessObject;
			var balance = 0m;
			var isForeign = gaEvent.ForeignCurrencyId.HasValue;
			// Each line is summed inclusive of tax, with debits added and credits subtracted, so a
			// balanced journal nets to zero.
			foreach (var line in gaEvent.Lines)
			{
				var amount = isForeign ? GetInclusiveLineAmountForeign(line) : GetInclusiveLineAmount(line);

				balance += line.IsCredit ? -amount : amount;
			}

			// Rounding to four decimal places happens before the test, so a residue of 0.00004
			// rounds to zero and passes while 0.0001 fails.
			balance = decimal.Round(balance, 4); 
			if (balance != 0.0M)
			{
				args.Result.Code = ValidationCodes.BusinessEventLinesHaveRoundingError;
				return false;
			}
			return true;
		}

		/// <summary>
		/// A missing foreign amount counts as zero, and the tax transaction's foreign effective tax
		/// is added when one exists.
		/// </summary>
		private static decimal GetInclusiveLineAmountForeign(IGeneralAccountingEventLine line)
		{
			var amount = line.AmountForeign.GetValueOrDefault(decimal.Zero);
			if (line.TaxTransaction != null)
			{
				amount += line.TaxTransaction.EffectiveTaxAmountForeign;
			}
			return amount;
		}

		/// <summary>
		/// Unlike the foreign variant, the local amount and tax are read through .Value rather than
		/// defaulted.
		/// </summary>
		private static decimal GetInclusiveLineAmount(IGeneralAccountingEventLine line)
		{
			var amount = line.Amount.Value;
			if (line.TaxTransaction != null)
			{
				amount += line.TaxTransaction.EffectiveTaxAmount.Value;
			}
			return amount;
		}

		/// <summary>
		/// Determines whether the event has credit and debit lines at the same time
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidationCreditDebitLines(object businessObject, BusinessRuleArgs args)
		{
			var gaEvent = (IGeneralAccountingEvent)businessObject;
			if (gaEvent.Lines != null)
			{
				// The all-credit or all-debit test applies only when every line amount is zero, so
				// a journal with any nonzero line, or with zero lines on both sides, passes. An
				// empty line list fails, because All is true for an empty sequence.
				bool allLinesHaveZeroAmount = gaEvent.Lines.All(l => l.Amount.Value == decimal.Zero);
				if (allLinesHaveZeroAmount)
				{
					if (gaEvent.Lines.All(l => l.IsCredit) || gaEvent.Lines.All(l => !l.IsCredit))
					{
						args.Result.Code = ValidationCodes.GeneralJournalCannotHaveOnlyOneDebitOrCreditLine;
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Determines whether only good services tax is allowed on a foreign journal
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidationOnlyGoodServicesTaxAllowed(object businessObject, BusinessRuleArgs args)
		{
			var businessEvent = businessObject as IGeneralAccountingEvent;
			// The rule covers only foreign general journals; a null object, an object of another
			// type or null lines pass.
			if (businessEvent?.Lines == null || !businessEvent.IsForeignGeneralJournal)
				return true;

			// Any one line whose tax code is not goods and services fails the whole journal.
			if (businessEvent.Lines.Any(x => TaxCodeNotContainsGoodServicesTax(args.DataSession, x.TaxTransaction, args.Context)))
			{
				args.Result.Code = ValidationCodes.GeneralJournalHasNonGoodsAndServicesTax;
				return false;
			}
			return true;
		}

		private static bool TaxCodeNotContainsGoodServicesTax(VALNEVIK.Huxley.API.Core.IDataSession ds, ITaxTransaction taxTransaction, IValidationContext context)
		{
			// A line with no tax transaction never fails the rule.
			if (taxTransaction == null) { return false; }
			var taxCode = context.GetObjectById<ISAPITaxCodeService, ITaxCode>(ds, taxTransaction.TaxCodeId);

			return taxCode.CodeType != TaxCodeType.GoodAndServices;
		}
	}
}
