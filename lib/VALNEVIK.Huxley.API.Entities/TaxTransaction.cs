/*
 * Holds the tax of one line under one tax code and works out its effective tax from its
 * components. The local and foreign totals both go through EffectiveTax, which leaves out
 * post-event components and subtracts withheld ones. SetAggregateRoot stores the root and hands it
 * to every component present at that moment, so components added afterwards get no root until it
 * is called again.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The tax of one line under one tax code; its components hold the tax per (child) code. It belongs to
    /// the aggregate (the event, order or quote) of its line.
    /// </summary>
    public class TaxTransaction : EntityBase, ISAPITaxTransaction
    {
        public int TaxCodeId { get; set; }

        public bool IsCollected { get; set; }

        public DateTime Date { get; set; }

        public List<TaxTransactionComponent> Component { get; set; } = new List<TaxTransactionComponent>();

        [NotMapped]
        public IAggregateRoot AggregateRoot { get; private set; }

        [NotMapped]
        public IAmount EffectiveTaxAmount => new ComputedAmount(() => EffectiveTax(c => c.Amount));

        [NotMapped]
        public decimal EffectiveTaxAmountForeign => EffectiveTax(c => c.AmountForeign);

        IEnumerable<ITaxTransactionComponent> ITaxTransaction.Component => Component;

        ICollection<ISAPITaxTransactionComponent> ISAPITaxTransaction.Component =>
            new InterfaceCollection<ISAPITaxTransactionComponent, TaxTransactionComponent>(Component);

        private decimal EffectiveTax(Func<TaxTransactionComponent, decimal> amount)
        {
            // Example: components of 10, a withheld 2 and a post-event 3 give 10 − 2 = 8; with no
            // components the result is 0.
            return Component.Where(c => !(c is ISAPIPostEventComponent))
                .Sum(c => c is ISAPIWithheldComponent ? -amount(c) : amount(c));
        }

        public void SetAggregateRoot(IAggregateRoot aggregateRoot)
        {
            AggregateRoot = aggregateRoot;
            // Only the components in the list now are reached.
            foreach (var component in Component)
            {
                component.SetAggregateRoot(aggregateRoot);
            }
        }

    }
}
