using VALNEVIK.Huxley.Utilities.AzureBlob;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.Services.PayrollAU.TaxTableDataRetrievers;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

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

        bool LoadTaxTableDataForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        DateTime? LoadTaxTableForDate(DateTime date, bool retrieveTaxTableDataIfUnavailable = true);

        bool TryLoadTaxTable(DateTime date, out DateTime? revisionDate);

        bool IsTaxTablesValid(TaxTableDocument taxTableDocument);

        void LoadTaxTable(string taxTableXmlAsString);

        bool IsTaxTableDataLoaded();

        DateTime? GetTaxTableRevisionDate(bool fromTaxTable = false);

        int? GetTaxTableVersionByRevisionDate(DateTime revisionDate);

        void RemoveFloodLevyTaxScales();
    }
}
