/*
 * Same adapter contract for historical purchase events, where every amount is the local
 * Amount.Value and no currency conversion takes place. The constructor checks that the event and
 * its lines exist, that the event is historical, and that the indexed line is a historical line,
 * before storing any state. Sibling methods address lines by position and throw
 * NotSupportedException for non-historical lines. GetParentLineDataList skips those lines but
 * still counts them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using AccountQueryResult = VALNEVIK.Huxley.BusinessLayer.API.EntityServices.AccountQueryResult;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement.PurchaseEvent
{
	internal class SetTaxHistoricalLineAdapter : ISAPISetTaxLineAdapter
	{
		private readonly ISAPIPurchaseEvent _parentPurchaseEvent;
		private readonly IPurchaseEventHistoricalLine _currentLine;

		public SetTaxHistoricalLineAdapter(IPurchaseEvent purchaseEvent, int lineIndex)
		{
			// Both null checks throw ArgumentNullException without a parameter name.
			if (purchaseEvent == null)
				throw new ArgumentNullException();
			if (purchaseEvent.Lines == null)
				throw new ArgumentNullException();
			if (!purchaseEvent.IsHistorical)
				throw new NotSupportedException();

			// ElementAt counts every line; an out-of-range index fails there, before the type
			// check.
			var line = purchaseEvent.Lines.ElementAt(lineIndex) as IPurchaseEventHistoricalLine;
			if (line == null)
				throw new NotSupportedException("lineIndex must point to a IPurchaseEventHistoricalLine");

			_parentPurchaseEvent = (ISAPIPurchaseEvent)purchaseEvent;
			_currentLine = line;
		}

		public Type GetLineType() => _currentLine.GetType();

		public ISAPIPurchaseEvent ParentPurchaseEvent => _parentPurchaseEvent;

		public ITaxTransaction LineTaxTransaction {
			get {return _currentLine.TaxTransaction;}
			set {_currentLine.TaxTransaction = value;}
		}

		public decimal LineAmountValue
		{
			get {return _currentLine.Amount.Value;}
			// Writes the local amount directly; unlike the financial adapter, no exchange rate or
			// tax amount is involved.
			set {_currentLine.Amount.Value = value;}
		}

		public List<LineData> GetParentLineDataList() {
			return CreateLineDataList(_parentPurchaseEvent);
		}

		public bool TaxableSiblingLineExists(int lineNumber)
		{
			// True only when the line at that position is a historical line.
			return _parentPurchaseEvent.Lines[lineNumber] is IPurchaseEventHistoricalLine;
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
			return line.Amount.Value;
		}

		public void SetSiblingLineAmountValue(int lineNumber, decimal value)
		{
			var line = GetLineOrThrow(lineNumber);
			line.Amount.Value = value;
		}

		private IPurchaseEventHistoricalLine GetLineOrThrow(int lineNumber)
		{
			var line = _parentPurchaseEvent.Lines[lineNumber] as IPurchaseEventHistoricalLine;
			if (line == null)
				throw new NotSupportedException("line type must be a IPurchaseEventHistoricalLine");

			return line;
		}

		private static List<LineData> CreateLineDataList(IPurchaseEvent purchaseEvent)
		{
			var rtn = new List<LineData>();
			var lineIndex = 0;
			// lineIndex advances for skipped lines too, so indices match positions in Lines.
			foreach (var line in purchaseEvent.Lines.Select(t => t as IPurchaseEventHistoricalLine))
			{
				if (line != null)
					rtn.Add(new LineData(lineIndex, 0, line.Amount.Value, 1.0m, line.TaxTransaction, false));

				lineIndex++;
			}
			return rtn;
		}
	}
}
