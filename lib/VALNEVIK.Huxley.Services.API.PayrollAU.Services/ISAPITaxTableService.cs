/*
 * Adds two date-keyed tax table loads to the tax table contract; neither takes a data session.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the TaxTable service.
    /// </summary>
    public interface ISAPITaxTableService : IIntTaxTableService, ISAPIBusinessObjectService<ITaxTable>
    {
        /// <summary>
        /// retrieveTaxTableDataIfUnavailable defaults to true, and the nullable return lets the
        /// call report no date.
        /// </summary>
        DateTime? LoadTaxTableForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        /// <summary>
        /// Try pattern: the bool reports the outcome and revisionDate carries a nullable date out.
        /// </summary>
        bool TryLoadTaxTable(DateTime date, out DateTime? revisionDate);
    }
}
