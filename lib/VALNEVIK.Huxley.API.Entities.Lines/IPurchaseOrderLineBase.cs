/*
 * Base contract for every purchase order line, which adds a read-only Id to the order voucher line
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
    /// A line of a PurchaseOrder.
    /// </summary>
    public interface IPurchaseOrderLineBase : IOrderVoucherLineBase
    {
        int Id { get; }

    }
}
