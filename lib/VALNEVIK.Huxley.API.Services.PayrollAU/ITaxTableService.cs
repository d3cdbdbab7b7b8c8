/*
 * Declares the tax table service, covering lookups by description with an optional revision date,
 * loading tax table data from a document, an XML string or for a date, document validation,
 * revision and version queries, and removal of flood level tax scales.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public interface ITaxTableService : IBusinessObjectService<ITaxTable>
    {
        ITaxTable GetTaxTableByDescription(string description);

        IEnumerable<ITaxTable> GetAllFilteredAndRemappedTaxTables();

        ITaxTableLine GetNewLine();

        void SaveTaxTableData(TaxTableDocument taxTableDocument);

        ITaxTable GetTaxTableByDescription(string description, DateTime? revisionDate);

        bool LoadTaxTableDocumentToTaxTables(TaxTableDocument taxTableDocument);

        /// <summary>
        /// Both date-based loaders default retrieveTaxTableDataIfUnavailable to true when the
        /// argument is left out.
        /// </summary>
        bool LoadTaxTableDataForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        DateTime? LoadTaxTableForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        /// <summary>
        /// Reports success as a bool and hands back the revision date, which may be null, through
        /// an out parameter.
        /// </summary>
        bool TryLoadTaxTable(DateTime date, out DateTime? revisionDate);

        bool IsTaxTablesValid(TaxTableDocument taxTableDocument);

        void LoadTaxTable(string taxTableXmlAsString);

        bool IsTaxTableDataLoaded();

        DateTime? GetTaxTableRevisionDate(bool fromTaxTable = false);

        int? GetTaxTableVersionByRevisionDate(DateTime revisionDate);

        void RemoveFloodLevyTaxScales();
    }
}
