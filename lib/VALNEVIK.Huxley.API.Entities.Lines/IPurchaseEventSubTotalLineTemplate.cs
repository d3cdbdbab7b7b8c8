using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A subtotal line of a PurchaseEvent template.
    /// </summary>
    public interface IPurchaseEventSubTotalLineTemplate : IPurchaseEventLineTemplate
    {

    }
}
