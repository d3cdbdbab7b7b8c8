using System.Collections.Generic;
using System.IO;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Exports one kind of record to a file.
    /// </summary>
    public interface IExportService
    {
        event ExportProgress ExportProgress;

        Stream ExportData(string format, IList<PropertyMapping> mappings, object[] parameters, object[] criterias, string fileName, IList<string> columnNames);
    }
}
