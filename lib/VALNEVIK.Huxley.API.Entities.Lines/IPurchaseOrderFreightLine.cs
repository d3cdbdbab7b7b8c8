using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A freight line of a PurchaseOrder.
    /// </summary>
    public interface IPurchaseOrderFreightLine : IPurchaseOrderFinancialLine
    {
        /// <summary>Whether the line has not been saved yet.</summary>
        bool IsNew { get; }
    }
}
