using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of PurchaseEventService: the members its pieces call that none of them declares.
    /// </summary>
    public partial class PurchaseEventService
    {
        /// <summary>Sets the closing date after an edit: a closed bill closes on its date (or its last payment's), an open one has none.</summary>
        private void SetDateClosed(IDataSession ds, ISAPIPurchaseEvent purchaseEvent)
        {
            SetDateClosed(ds, purchaseEvent, purchaseEvent.IsOpen ? (DateTime?)null : purchaseEvent.DateOccurred);
        }

        /// <summary>A journal line posted to the account; a debit unless isDebit is false (the historical bill's lines).</summary>
        private new IJournalLine CreateNewJournalLine(int? accountId, int? jobId, string memo, decimal amount, decimal amountForeign, bool isDebit, decimal? unitCost)
        {
            return base.CreateNewJournalLine(accountId, jobId, memo, amount, amountForeign, !isDebit, unitCost);
        }

        /// <summary>
        /// Adds to the discount a line per line of the original bill, on the discount account: the line's amount
        /// and tax scaled by the ratio, with the opposite sign.
        /// </summary>
        private void CalculateDiscounts<T>(decimal ratioDiscount, int? discountAccountId, IPurchaseEvent originalPurchase, IPurchaseEvent discountEvent, IEnumerable<T> lines)
            where T : IPurchaseEventLineBase, IFinancialLineBase
        {
            foreach (var line in lines)
            {
                var discountLine = GetNewLine();
                DiscountLine.Fill(discountLine, line, discountAccountId, ratioDiscount, originalPurchase.IsForeignPurchase);
                discountLine.Description = line.Description;
                discountEvent.Lines.Add(discountLine);
            }
        }
    }
}
