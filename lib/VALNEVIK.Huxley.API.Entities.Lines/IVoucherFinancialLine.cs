using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an order or a quote with an amount, an account and a tax code.
    /// </summary>
    public interface IVoucherFinancialLine : IOrderVoucherLineBase, IFinancialLineBase
    {
        int? TaxCodeId { get; set; }
    }
}
