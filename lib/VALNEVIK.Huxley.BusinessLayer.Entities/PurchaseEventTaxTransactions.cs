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
            return Scale(taxTransaction, reverse ? -1m : 1m);
        }

        /// <summary>A new, unsaved copy of the transaction whose amounts are the original's times the factor, rounded to cents.</summary>
        public static TaxTransaction Scale(TaxTransaction taxTransaction, decimal factor)
        {
            if (taxTransaction == null)
            {
                return null;
            }

            var copy = (TaxTransaction)taxTransaction.Duplicate();
            copy.Component = taxTransaction.Component.Select(c =>
            {
                var component = (TaxTransactionComponent)c.Duplicate();
                component.TaxTransactionId = 0;
                component.Amount = Round(factor * c.Amount);
                component.AmountForeign = Round(factor * c.AmountForeign);
                component.CalculatedTaxAmount = Round(factor * c.CalculatedTaxAmount);
                component.CalculatedTaxAmountForeign = Round(factor * c.CalculatedTaxAmountForeign);
                component.TaxBasisAmount = Round(factor * c.TaxBasisAmount);
                component.TaxBasisAmountForeign = Round(factor * c.TaxBasisAmountForeign);
                return component;
            }).ToList();
            return copy;
        }

        private static decimal Round(decimal amount)
        {
            return decimal.Round(amount, 2, System.MidpointRounding.AwayFromZero);
        }
    }
}
