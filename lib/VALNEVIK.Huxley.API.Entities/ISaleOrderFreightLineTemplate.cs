using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A freight line of a SaleOrder template.
    /// </summary>
    public interface ISaleOrderFreightLineTemplate : ISaleOrderFinancialLineTemplate
    {
        /// <summary>Whether the line has not been saved yet.</summary>
        bool IsNew { get; }
    }
}
