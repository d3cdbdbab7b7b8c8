using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A freight line of a SaleEvent template.
    /// </summary>
    public interface ISaleEventFreightLineTemplate : ISaleEventLineTemplate, IFinanceTaxCodeLine
    {
        /// <summary>Whether the line has not been saved yet.</summary>
        bool IsNew { get; }
        int? AccountId { get; set; }

        int? JobId { get; set; }

        IMutableAmount Amount { get; }
    }
}
