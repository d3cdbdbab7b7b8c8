using System.Collections.Generic;
using System.IO;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Imports a file of records of the kind the settings name.
    /// </summary>
    public interface IImportHelperService : IService
    {
        IEnumerable<RecordResult> Import(Stream importData, ImportExportFormat fileFormat, ImportExportFirstLine firstLine, ImportSettings settings, IEnumerable<PropertyMapping> mappings, object[] parameters, ImportProgress progress);
    }
}
