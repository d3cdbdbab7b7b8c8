using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The tax of one tax code within a tax transaction: the tax (as charged and as calculated) and its
    /// basis, local and foreign, with the code's rate and threshold at the time.
    /// </summary>
    public class TaxTransactionComponent : EntityBase, ISAPITaxTransactionComponent
    {
        public int TaxTransactionId { get; set; }

        public int TaxCodeId { get; set; }

        public int? AccountId { get; set; }

        public decimal Amount { get; set; }

        public decimal AmountForeign { get; set; }

        public decimal CalculatedTaxAmount { get; set; }

        public decimal CalculatedTaxAmountForeign { get; set; }

        public decimal TaxBasisAmount { get; set; }

        public decimal TaxBasisAmountForeign { get; set; }

        public double Rate { get; set; }

        public decimal Threshold { get; set; }

        [NotMapped]
        public IAggregateRoot AggregateRoot { get; private set; }

        IMutableAmount ITaxTransactionComponent.Amount => new MutableAmount(() => Amount, v => Amount = v);

        IMutableAmount ISAPITaxTransactionComponent.CalculatedTaxAmount => new MutableAmount(() => CalculatedTaxAmount, v => CalculatedTaxAmount = v);

        IMutableAmount ITaxTransactionComponent.TaxBasisAmount => new MutableAmount(() => TaxBasisAmount, v => TaxBasisAmount = v);

        IMutableAmount ITaxTransactionComponent.Threshold => new MutableAmount(() => Threshold, v => Threshold = v);

        public void SetAggregateRoot(IAggregateRoot aggregateRoot)
        {
            AggregateRoot = aggregateRoot;
        }
    }
}
