using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>The discount lines that sales and bills give for a line of the event they discount.</summary>
    internal static class DiscountLine
    {
        /// <summary>
        /// Puts the discount line on the discount account with the line's job, and the line's amount and tax scaled
        /// by the ratio, with the opposite sign.
        /// </summary>
        public static void Fill(IFinancialLineBase discountLine, IFinancialLineBase line, int? discountAccountId, decimal ratioDiscount, bool isForeign)
        {
            discountLine.AccountId = discountAccountId;
            discountLine.JobId = line.JobId;
            discountLine.Amount.Value = -RoundingUtility.Round(line.Amount.Value * ratioDiscount, 2);
            if (isForeign)
            {
                discountLine.AmountForeign = -RoundingUtility.Round(line.AmountForeign.GetValueOrDefault() * ratioDiscount, 2);
            }

            discountLine.TaxTransaction = PurchaseEventTaxTransactions.Scale(line.TaxTransaction as TaxTransaction, -ratioDiscount);
        }
    }
}
