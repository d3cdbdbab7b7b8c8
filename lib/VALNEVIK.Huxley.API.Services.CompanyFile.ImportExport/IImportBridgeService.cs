using System.Collections.Generic;
using System.IO;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Imports into a company file that the host names by its connection.
    /// </summary>
    public interface IImportBridgeService
    {
        IEnumerable<RecordResult> Import(IConnection connection, ImportSettings settings, ImportExportFormat fileFormat, Stream importData);
    }
}
