/*
 * Adapts one financial line of a purchase event, and its financial sibling lines, to the
 * ISAPISetTaxLineAdapter contract, so tax-setting code can read and write tax transactions and
 * amounts by line position. Amounts are read and written in the foreign currency when the parent
 * event is a foreign purchase, and in local currency otherwise. Writing a foreign amount also
 * recomputes the local Amount from the exchange rate and the line's current effective tax amounts,
 * so a tax transaction assigned after the amount is not reflected in it. Sibling accessors throw
 * NotSupportedException for non-financial lines, while GetParentLineDataList skips such lines but
 * still counts their positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using AccountQueryResult = VALNEVIK.Huxley.BusinessLayer.API.EntityServices.AccountQueryResult;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement.PurchaseEvent
{
	internal class SetTaxFinancialLineAdapter : ISAPISetTaxLineAdapter
	{
		private readonly ISAPIPurchaseEvent _parentPurchaseEvent;
		private readonly IPurchaseEventFinancialLine _currentLine;

		public SetTaxFinancialLineAdapter(IPurchaseEvent purchaseEvent, int lineIndex)
		{
			_parentPurchaseEvent = (ISAPIPurchaseEvent)purchaseEvent;
			// lineIndex counts every line of the event, not only financial ones; ElementAt fails
			// when it is out of range, and the cast fails if that line is not a financial line.
			_currentLine = (IPurchaseEventFinancialLine)purchaseEvent.Lines.ElementAt(lineIndex);
		}

		private bool IsForeignPurchase => ParentPurchaseEvent.IsForeignPurchase;

		public ISAPIPurchaseEvent ParentPurchaseEvent => _parentPurchaseEvent;

		public Type GetLineType() => _currentLine.GetType();

		public ITaxTransaction LineTaxTransaction
		{
			get => _currentLine.TaxTransaction;
			set => _currentLine.TaxTransaction = value;
		}

		public decimal LineAmountValue
		{
			// A null AmountForeign is reported as 0.
			get => IsForeignPurchase ? (_currentLine.AmountForeign ?? 0) : _currentLine.Amount.Value;

			// Editing in IfxDB causes some situations for LocalValue not to be set, would crash.
			// Expected to have LocalValue recalculated for Taxes in Builder
			set
			{
				if (IsForeignPurchase)
				{
					_currentLine.AmountForeign = value;
					// Example: value 100 with effective foreign tax 10 gives 110; at exchange rate
					// 2 this is 55 local after rounding; subtracting effective local tax 5 stores
					// Amount 50. A missing tax transaction contributes 0, and a null rate divides
					// by 1.
					var unTaxedForeignAmount = value + (LineTaxTransaction?.EffectiveTaxAmountForeign ?? 0);
					var unTaxedAmount = RoundingUtility.RoundLocalCurrency(unTaxedForeignAmount / (ParentPurchaseEvent.CurrencyExchangeRate ?? 1));
					_currentLine.Amount.Value = unTaxedAmount - (LineTaxTransaction?.EffectiveTaxAmount.Value ?? 0);
				}
				else
					_currentLine.Amount.Value = value;
			}
		}

		public List<LineData> GetParentLineDataList()
		{
			return CreateLineDataList(_parentPurchaseEvent);
		}

		public bool TaxableSiblingLineExists(int lineNumber)
		{
			// Returns true only when the line at that position is a financial line.
			return _parentPurchaseEvent.Lines[lineNumber] is IPurchaseEventFinancialLine;
		}

		public ITaxTransaction GetSiblingLineTaxTransaction(int lineNumber)
		{
			var line = GetLineOrThrow(lineNumber);
			return line.TaxTransaction;
		}

		public void SetSiblingLineTaxTransaction(int lineNumber, ITaxTransaction taxTransaction)
		{
			var line = GetLineOrThrow(lineNumber);
			line.TaxTransaction = taxTransaction;
		}

		public decimal GetSiblingLineAmountValue(int lineNumber) {
			var line = GetLineOrThrow(lineNumber);
			return IsForeignPurchase ? line.AmountForeign ?? 0 : line.Amount.Value;
		}

		// Editing in IfxDB causes some situations for LocalValue not to be set, would crash.
		// Expected to have LocalValue recalculated for Taxes in Builder
		public void SetSiblingLineAmountValue(int lineNumber, decimal value)
		{
			if (IsForeignPurchase)
			{
				var line = GetLineOrThrow(lineNumber);
				line.AmountForeign = value;
				// Same conversion as the LineAmountValue setter, but using the sibling line's own
				// tax transaction.
				var unTaxedForeignAmount = value + (line.TaxTransaction?.EffectiveTaxAmountForeign ?? 0);
				var unTaxedAmount = RoundingUtility.RoundLocalCurrency(unTaxedForeignAmount / (ParentPurchaseEvent.CurrencyExchangeRate ?? 1));
				line.Amount.Value = unTaxedAmount - (line.TaxTransaction?.EffectiveTaxAmount.Value ?? 0);
			}
			else
			{
				var line = GetLineOrThrow(lineNumber);
				line.Amount.Value = value;
			}
		}

		/// <summary>
		/// Shared guard for every sibling accessor, so each of them rejects non-financial lines in
		/// the same way.
		/// </summary>
		private IPurchaseEventFinancialLine GetLineOrThrow(int lineNumber)
		{
			var line = _parentPurchaseEvent.Lines[lineNumber] as IPurchaseEventFinancialLine;
			if (line == null)
				throw new NotSupportedException("line type must be a IPurchaseEventFinancialLine");

			return line;
		}

		private static List<LineData> CreateLineDataList(IPurchaseEvent purchaseEvent)
		{
			var rtn = new List<LineData>();
			var lineIndex = 0;
			// Non-financial lines become null and are skipped, but lineIndex still advances for
			// them. This keeps each LineData index equal to the line's position in Lines, which is
			// what the sibling methods take.
			foreach (var line in purchaseEvent.Lines.Select(t => t as IPurchaseEventFinancialLine))
			{
				if (line != null)
					rtn.Add(CreateLineData(line, lineIndex, a => purchaseEvent.IsForeignPurchase ? a.AmountForeign ?? 0 : a.Amount.Value));

				lineIndex++;
			}
			return rtn;
		}

		private static LineData CreateLineData(IPurchaseEventFinancialLine line, int lineIndex, Func<IPurchaseEventFinancialLine, decimal> getAmount)
		{
			// Lines that are not inventory based count as one unit; a null AccountId becomes 0.
			var inventoryCount = 1.0m;
			var invLine = line as IInventoryBasedEventLine;
			if (invLine != null)
				inventoryCount = invLine.UnitCount;

			return new LineData(lineIndex, line.AccountId ?? 0, getAmount(line), inventoryCount, line.TaxTransaction, false);
		}
	}
}
