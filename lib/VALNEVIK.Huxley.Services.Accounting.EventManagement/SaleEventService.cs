using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of SaleEventService: the members its pieces call that none of them declares.
    /// </summary>
    public partial class SaleEventService
    {
        /// <summary>The sales repository, with the sale's own queries.</summary>
        private new ISaleEventRepository Repository => SaleEventRepository;

        /// <summary>
        /// A foreign amount taken at one exchange rate, expressed at another (local amount = foreign amount / rate).
        /// </summary>
        private static decimal ConvertAmount(decimal amountForeign, decimal fromRate, decimal toRate)
        {
            return RoundingUtility.Round(amountForeign / fromRate * toRate, 2);
        }

        /// <summary>
        /// Adds to the discount a line per line of the original sale, on the discount account: the line's amount
        /// and tax scaled by the ratio, with the opposite sign.
        /// </summary>
        private void CalculateDiscounts<T>(decimal ratioDiscount, int? discountAccountId, ISaleEvent originalSale, ISAPISaleEvent discountEvent, IEnumerable<T> lines)
            where T : ISaleEventLineBase, IFinancialLineBase
        {
            foreach (var line in lines)
            {
                var discountLine = GetNewLine();
                DiscountLine.Fill(discountLine, line, discountAccountId, ratioDiscount, originalSale.IsForeignSale);
                discountLine.Description = line.Description;
                discountEvent.Lines.Add(discountLine);
            }
        }
    }
}
