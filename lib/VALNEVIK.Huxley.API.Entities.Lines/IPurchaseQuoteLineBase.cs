/*
 * Base contract for every purchase quote line, which adds a read-only Id to the order voucher line
 * contract.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a PurchaseQuote.
    /// </summary>
    public interface IPurchaseQuoteLineBase : IOrderVoucherLineBase
    {
        int Id { get; }

    }
}
