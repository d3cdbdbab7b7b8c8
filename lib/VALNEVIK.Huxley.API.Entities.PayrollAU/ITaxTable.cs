using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A tax table of the company file.
    /// </summary>
    public interface ITaxTable : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }

        DateTime RevisionDate { get; set; }

        IList<ITaxTableLine> TaxLines { get; }
    }
}
