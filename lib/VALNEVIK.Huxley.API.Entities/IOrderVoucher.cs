using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What every order has whatever its lines: what has been paid on it.
    /// </summary>
    public interface IOrderVoucher
    {
        IMutableAmount PaidToDate { get; }

        decimal? PaidToDateForeign { get; set; }

        /// <summary>
        /// Clears the tax-inclusive unit amounts of the lines that have none set, so that the amounts saved are
        /// the tax-exclusive ones.
        /// </summary>
        void SetNullInclusiveUnitAmounts();
    }

    /// <summary>
    /// An order: a document of lines for a card, numbered in the sequence of its kind (a business document).
    /// </summary>
    public interface IOrderVoucher<TLine> : IVoucher<TLine>, IOrderVoucher, IBaseTransferEventBase, IBusinessDocument
    {
        new System.DateTime DateOccurred { get; set; }

        new int? ForeignCurrencyId { get; set; }

        int? CardId { get; set; }

        new string EventId { get; set; }

        new IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }

        IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers);
    }
}
