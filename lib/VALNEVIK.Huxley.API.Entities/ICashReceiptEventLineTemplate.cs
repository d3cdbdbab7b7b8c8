using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a CashReceiptEvent template.
    /// </summary>
    public interface ICashReceiptEventLineTemplate : ICashReceiptEventLineTemplateBase
    {
    }
}
