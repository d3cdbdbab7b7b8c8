/*
 * Abstracts one purchase event line and its siblings, so that PurchaseEventSetTaxHelper can read
 * and write tax transactions and line amounts the same way for historical and financial events.
 * The sibling members take a line number within the parent event's Lines.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement.PurchaseEvent
{
	internal interface ISAPISetTaxLineAdapter
	{
		Type GetLineType();

		ITaxTransaction LineTaxTransaction { get; set; }

		decimal LineAmountValue { get; set; }

		ISAPIPurchaseEvent ParentPurchaseEvent { get; }

		ITaxTransaction GetSiblingLineTaxTransaction(int lineNumber);

		void SetSiblingLineTaxTransaction(int lineNumber, ITaxTransaction taxTransaction);

		decimal GetSiblingLineAmountValue(int lineNumber);

		void SetSiblingLineAmountValue(int lineNumber, decimal value);

		List<LineData> GetParentLineDataList();

		/// <summary>
		/// ReapportionTaxes calls this and skips any sibling line for which it returns false.
		/// </summary>
		bool TaxableSiblingLineExists(int lineNumber);
	}
}
