using System.Linq;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>Copies of the tax transactions kept with the lines of a purchase, for a copy of a line.</summary>
    public static class PurchaseEventTaxTransactions
    {
        /// <summary>A new, unsaved copy of the transaction and its components; amounts change sign for a reversal.</summary>
        public static TaxTransaction Copy(TaxTransaction taxTransaction, bool reverse)
        {
            if (taxTransaction == null)
            {
                return null;
            }

            var sign = reverse ? -1m : 1m;
            var copy = (TaxTransaction)taxTransaction.Duplicate();
            copy.Component = taxTransaction.Component.Select(c =>
            {
                var component = (TaxTransactionComponent)c.Duplicate();
                component.TaxTransactionId = 0;
                component.Amount = sign * c.Amount;
                component.AmountForeign = sign * c.AmountForeign;
                component.CalculatedTaxAmount = sign * c.CalculatedTaxAmount;
                component.CalculatedTaxAmountForeign = sign * c.CalculatedTaxAmountForeign;
                component.TaxBasisAmount = sign * c.TaxBasisAmount;
                component.TaxBasisAmountForeign = sign * c.TaxBasisAmountForeign;
                return component;
            }).ToList();
            return copy;
        }
    }
}
