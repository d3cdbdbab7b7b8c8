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

        IEnumerable<ITaxTransactionComponent> ITaxTransaction.Component => Component;

        ICollection<ISAPITaxTransactionComponent> ISAPITaxTransaction.Component =>
            new InterfaceCollection<ISAPITaxTransactionComponent, TaxTransactionComponent>(Component);

        public void SetAggregateRoot(IAggregateRoot aggregateRoot)
        {
            AggregateRoot = aggregateRoot;
            foreach (var component in Component)
            {
                component.SetAggregateRoot(aggregateRoot);
            }
        }

        /// <summary>
        /// The tax of the transaction: the sum of its components (set on a single component, which then takes it).
        /// </summary>
        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => Component.Sum(c => c.Amount), v =>
        {
            if (Component.Count == 1)
            {
                Component[0].Amount = v;
            }
        });

        [NotMapped]
        public decimal EffectiveTaxAmountForeign => Component.Sum(c => c.AmountForeign);
    }
}
