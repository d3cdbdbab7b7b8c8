using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an order or a quote.
    /// </summary>
    public interface IOrderVoucherLineBase : IDomainObject
    {
        string Description { get; set; }
    }
}
