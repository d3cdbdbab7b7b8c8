using System;

namespace VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers
{
    /// <summary>
    /// Finds the tax table document in force on a date where the tax tables are published.
    /// </summary>
    public interface ITaxTableDataRetriever
    {
        TaxTableDocument GetTaxTableDocumentForDate(DateTime date);

        TaxTableDocument GetTaxTableDocumentForDateIfNewer(DateTime date, DateTime currentTaxTableDataRevisionDate, int currentTaxTableDataVersion, Version version);
    }
}
