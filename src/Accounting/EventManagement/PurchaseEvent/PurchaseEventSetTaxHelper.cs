/*
 * Sets or clears the tax code on one purchase event line, then rebuilds the tax on the lines after
 * it. SetTax checks its arguments and picks a historical or financial line adapter from
 * IsHistorical. It builds a tax transaction through ISAPITaxService and writes the transaction,
 * and sometimes the line amount, back through the adapter. ReapportionTaxes then walks the later
 * lines. It rebuilds each existing transaction from the full line data list and copies the new
 * component amounts into the existing transaction. Every call returns the adapter's
 * ParentPurchaseEvent.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement.PurchaseEvent
{
	
	/// <summary>
	/// Keeps only the application and company file, used to create a tax service on each call; no
	/// other state survives between calls.
	/// </summary>
	internal class PurchaseEventSetTaxHelper
	{
		private readonly IApplication _application;
		private readonly ISAPICompanyFile _companyFile;

		public PurchaseEventSetTaxHelper(IApplication application, ISAPICompanyFile companyFile)
		{
			_application = application;
			_companyFile = companyFile;
		}

		/// <summary>
		/// Tax-exclusive overload: the line amount stays as it is and tax is worked out from it. A
		/// null taxCode clears the line's transaction. Later lines are reapportioned as
		/// tax-exclusive.
		/// </summary>
		public IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
		{
			CheckSetTaxParameters(purchaseEvent, lineIndex);

			ISAPISetTaxLineAdapter lineAdapter;

			if (purchaseEvent.IsHistorical)
			{
				lineAdapter = new SetTaxHistoricalLineAdapter(purchaseEvent, lineIndex);
			}
			else
			{
				lineAdapter = new SetTaxFinancialLineAdapter(purchaseEvent, lineIndex);

				// Only financial events reject adjustment lines here; historical events skip this
				// check.
				if (typeof(IPurchaseEventAdjustmentLine).IsAssignableFrom(lineAdapter.GetLineType()))
				{
					throw new HuxleyApplicationException(ExceptionCodes.InvalidArgument, "An adjustment line must use the other SetTax.");
				}
			}

			if (taxCode == null)
			{
				lineAdapter.LineTaxTransaction = null;
			}
			else
			{
				var lineData = lineAdapter.GetParentLineDataList();
				// Maps the event line index to a position in the line data list by LineId. For
				// LineIds [0, 2, 3] and lineIndex 2 this gives position 1.
				var lineNo = FindDataLineInEventLines(lineData, lineIndex);
				// The cast throws InvalidCastException if the tax code is not an ISAPITaxCode.
				var transaction = CreateTaxTransactionForLineTaxExclusive(lineAdapter, lineNo, isCollected: false, taxCode: (ISAPITaxCode)taxCode);
				lineAdapter.LineTaxTransaction = transaction;
			}

			// Only lines after the edited one are reapportioned. With 3 lines and lineIndex 2, the
			// test 3 < 3 fails and nothing further runs.
			if (reapportionTaxes && lineIndex + 1 < lineAdapter.ParentPurchaseEvent.Lines.Count())
			{
				ReapportionTaxes(lineAdapter, lineIndex + 1, true, false, taxCodeMetaData);
			}

			return lineAdapter.ParentPurchaseEvent;
		}

		/// <summary>
		/// Tax-inclusive overload: taxInclusiveAmount is the gross amount for the line. For
		/// non-waterfall, non-adjustment lines the stored line amount becomes that gross minus the
		/// computed tax.
		/// </summary>
		public IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData = null, bool reapportionTaxes = true)
		{
			CheckSetTaxParameters(purchaseEvent, lineIndex);

			ISAPISetTaxLineAdapter lineAdapter;

			if (purchaseEvent.IsHistorical)
			{
				lineAdapter = new SetTaxHistoricalLineAdapter(purchaseEvent, lineIndex);
			}
			else
			{
				lineAdapter = new SetTaxFinancialLineAdapter(purchaseEvent, lineIndex);
			}

			if (taxCode != null && taxCode.CodeType == TaxCodeType.Waterfall)
			{
				lineAdapter.LineAmountValue = taxInclusiveAmount;
				// Waterfall codes store the inclusive amount as the line amount and go through the
				// exclusive overload. That overload builds its own adapter over the same event and
				// applies its adjustment-line check.
				SetTax((IPurchaseEvent)lineAdapter.ParentPurchaseEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
			}
			else if (typeof(IPurchaseEventAdjustmentLine).IsAssignableFrom(lineAdapter.GetLineType()))
			{
				// Adjustment lines get a transaction built straight from the inclusive total. With
				// a tax code, the line amount is not touched, and adjustment lines are never
				// reapportioned.
				if (taxCode == null)
				{
					lineAdapter.LineTaxTransaction = null;
					lineAdapter.LineAmountValue = taxInclusiveAmount;
				}
				else
				{
					var taxService = (ISAPITaxService)_application.CreateService<ITaxServiceLocal>(_companyFile);
					lineAdapter.LineTaxTransaction = taxService.CreateTaxTransaction(taxCode: taxCode, date: lineAdapter.ParentPurchaseEvent.DateOccurred, value: taxInclusiveAmount, derivedFromTotalTaxInclusiveValue: true, isCollected: false, foreignCurrencyDetails: lineAdapter.ParentPurchaseEvent);
				}
			}
			else
			{
				if (taxCode == null)
				{
					lineAdapter.LineTaxTransaction = null;
					lineAdapter.LineAmountValue = taxInclusiveAmount;
				}
				else
				{
					var purchaseEventLines = lineAdapter.GetParentLineDataList();
					var lineNo = FindDataLineInEventLines(purchaseEventLines, lineIndex);
					var transaction = CreateTaxTransactionForLineTaxInclusive(lineAdapter, lineNo, isCollected: false, taxCode: (ISAPITaxCode)taxCode, taxInclusiveAmount: taxInclusiveAmount);
					lineAdapter.LineTaxTransaction = transaction;
					// For an inclusive 110 with tax 10, the line amount becomes 100. Foreign
					// purchases subtract EffectiveTaxAmountForeign instead.
					lineAdapter.LineAmountValue = taxInclusiveAmount - (lineAdapter.ParentPurchaseEvent.IsForeignPurchase ? transaction.EffectiveTaxAmountForeign : transaction.EffectiveTaxAmount.Value);
				}

				if (reapportionTaxes && lineIndex + 1 < lineAdapter.ParentPurchaseEvent.Lines.Count())
				{
					ReapportionTaxes(lineAdapter, lineIndex + 1, false, false, taxCodeMetaData);
				}
			}

			return lineAdapter.ParentPurchaseEvent;
		}

		/// <summary>
		/// Throws when lineIndex is negative or not less than Lines.Count. For 3 lines, only 0 to 2
		/// pass.
		/// </summary>
		private static void CheckSetTaxParameters(IPurchaseEvent purchaseEvent, int lineIndex)
		{
			if (purchaseEvent == null)
			{
				throw new HuxleyApplicationException(ExceptionCodes.NullArgument, "purchaseEvent is null");
			}

			if (purchaseEvent.Lines == null)
			{
				throw new HuxleyApplicationException(ExceptionCodes.NullArgument, "line is null");
			}

			if (purchaseEvent.Lines.Count <= lineIndex || lineIndex < 0)
			{
				throw new HuxleyApplicationException(ExceptionCodes.InvalidArgument, "line is not in this purchaseEvent");
			}
		}

		/// <summary>
		/// Passes the whole line data list, so the tax service can see the sibling lines when it
		/// computes tax for lineNo.
		/// </summary>
		public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPISetTaxLineAdapter lineAdapter, int lineNo, bool isCollected, ISAPITaxCode taxCode)
		{
			CheckCreateTaxTransactionForLineParameters(lineNo, lineAdapter.ParentPurchaseEvent, taxCode);

			var lines = lineAdapter.GetParentLineDataList();

			return ((ISAPITaxService)_application.CreateService<ITaxServiceLocal>(_companyFile)).CreateTaxTransactionForLineTaxExclusive(taxablePurchaseEventLines: lines,
																																		lineNo: lineNo,
																																		date: lineAdapter.ParentPurchaseEvent.DateOccurred,
																																		isCollected: isCollected,
																																		taxCode: taxCode,
																																		foreignCurrencyDetails: lineAdapter.ParentPurchaseEvent);
		}

		public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPISetTaxLineAdapter lineAdapter, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
		{
			CheckCreateTaxTransactionForLineParameters(lineNo, lineAdapter.ParentPurchaseEvent, taxCode);

			var lines = lineAdapter.GetParentLineDataList();

			return ((ISAPITaxService)_application.CreateService<ITaxServiceLocal>(_companyFile)).CreateTaxTransactionForLineTaxInclusive(taxablePurchaseEventLines: lines,
																																		   lineNo: lineNo,
																																		   date: lineAdapter.ParentPurchaseEvent.DateOccurred,
																																		   isCollected: isCollected,
																																		   taxCode: taxCode,
																																		   taxInclusiveAmount: taxInclusiveAmount,
																																		   foreignCurrencyDetails: lineAdapter.ParentPurchaseEvent);
		}

		/// <summary>
		/// Throws ArgumentException when lineNo is past the last index of the event's Lines, and
		/// ArgumentNullException for a null tax code.
		/// </summary>
		private static void CheckCreateTaxTransactionForLineParameters(int lineNo, IPurchaseEvent purchaseEvent, ISAPITaxCode taxCode)
		{
			if (lineNo > purchaseEvent.Lines.Count - 1)
			{
				throw new ArgumentException("Invalid line number");
			}

			if (purchaseEvent == null)
			{
				throw new ArgumentNullException("purchaseEvent");
			}
			 
			if (taxCode == null)
			{
				throw new ArgumentNullException("taxCode");
			}
		}

		/// <summary>
		/// Accepts a start from 0 up to Count - 1 and creates the tax service once. It then visits
		/// each later line, skipping lines the adapter reports as not taxable and lines that have
		/// no tax transaction.
		/// </summary>
		private void ReapportionTaxes(
			ISAPISetTaxLineAdapter lineAdapter,
			int startingFromLineNumber,
			bool isTaxExclusive,
			bool isCollected,
			IDictionary<int, ITaxCode> taxCodeMetaData)
		{
			var purchaseEventLinesCount = lineAdapter.ParentPurchaseEvent.Lines.Count();

			if (startingFromLineNumber + 1 > purchaseEventLinesCount || startingFromLineNumber < 0)
			{
				throw new ArgumentException("Invalid line number");
			}

			var taxService = (ISAPITaxService)_application.CreateService<ITaxServiceLocal>(_companyFile);

			for (var lineNumber = startingFromLineNumber; lineNumber < purchaseEventLinesCount; lineNumber++)
			{
				if (!lineAdapter.TaxableSiblingLineExists(lineNumber))
				{
					continue;
				}

				var currentLineTransaction = lineAdapter.GetSiblingLineTaxTransaction(lineNumber);

				if (currentLineTransaction == null)
				{
					continue;
				}

				ReapportionTaxesForLine(lineAdapter, lineNumber, isTaxExclusive, isCollected, taxService, taxCodeMetaData, currentLineTransaction);
			}
		}

		/// <summary>
		/// Keeps each line's existing tax code, looked up from the transaction with
		/// taxCodeMetaData. The exclusive branch leaves the line amount alone. The inclusive branch
		/// rebuilds the gross as the current amount plus the current tax, recomputes the tax, and
		/// stores gross minus the new tax. For example, net 100 plus old tax 10 gives 110; if the
		/// new tax is 9.98, the new net is 100.02.
		/// </summary>
		private void ReapportionTaxesForLine(ISAPISetTaxLineAdapter lineAdapter,
											 int lineNumber,
											 bool isTaxExclusive,
											 bool isCollected,
											 ISAPITaxService taxService,
											 IDictionary<int, ITaxCode> taxCodeMetaData,
											 ITaxTransaction currentLineTransaction)
		{
			var lines = lineAdapter.GetParentLineDataList();
			var lineNo = FindDataLineInEventLines(lines, lineNumber);

			if (isTaxExclusive)
			{
				var transaction = taxService.CreateTaxTransactionForLineTaxExclusive(taxablePurchaseEventLines: lines,
																					 lineNo: lineNo,
																					 date: lineAdapter.ParentPurchaseEvent.DateOccurred,
																					 isCollected: isCollected,
																					 taxCode: currentLineTransaction.GetTaxCodeByIdFromTransaction(_companyFile, taxCodeMetaData),
																					 foreignCurrencyDetails: lineAdapter.ParentPurchaseEvent);

				// The new transaction is not assigned to the line; only its component amounts are
				// copied into the transaction the line already holds.
				CopyComponentAmounts(transaction, currentLineTransaction);
			}
			else
			{
				var taxInclusiveProRataAmount = (lineAdapter.GetSiblingLineAmountValue(lineNumber) + (lineAdapter.ParentPurchaseEvent.IsForeignPurchase ? currentLineTransaction.EffectiveTaxAmountForeign : currentLineTransaction.EffectiveTaxAmount.Value));

				var transaction = taxService.CreateTaxTransactionForLineTaxInclusive(taxablePurchaseEventLines: lines,
																					 lineNo: lineNo,
																					 date: lineAdapter.ParentPurchaseEvent.DateOccurred,
																					 isCollected: isCollected,
																					 taxCode: currentLineTransaction.GetTaxCodeByIdFromTransaction(_companyFile, taxCodeMetaData),
																					 taxInclusiveAmount: taxInclusiveProRataAmount,
																					 foreignCurrencyDetails: lineAdapter.ParentPurchaseEvent);
				CopyComponentAmounts(transaction, currentLineTransaction);

				var newAmount = taxInclusiveProRataAmount - (lineAdapter.ParentPurchaseEvent.IsForeignPurchase ? transaction.EffectiveTaxAmountForeign : transaction.EffectiveTaxAmount.Value);
				lineAdapter.SetSiblingLineAmountValue(lineNumber, newAmount);
			}
		}

		/// <summary>
		/// For each component of the new transaction, Single finds the one existing component with
		/// the same TaxCodeId. It throws if none or more than one matches. Amounts are overwritten
		/// only where they differ.
		/// </summary>
		private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
		{
			foreach (var component in taxTransaction.Component)
			{
				var currentComponent = component;
				var currentTransactionComponent = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);

				if (currentTransactionComponent.Amount != component.Amount)
				{
					// Writes into the existing Amount object's Value rather than replacing the
					// object.
					currentTransactionComponent.Amount.Value = component.Amount.Value;
				}

				if (currentTransactionComponent.AmountForeign != component.AmountForeign)
				{
					currentTransactionComponent.AmountForeign = component.AmountForeign;
				}
			}
		}

		/// <summary>
		/// FindIndex returns -1 when no LineId matches.
		/// </summary>
		private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
		{
			return lineData.FindIndex(0,
									  l => l.LineId == lineNo);
		}
	}
}
