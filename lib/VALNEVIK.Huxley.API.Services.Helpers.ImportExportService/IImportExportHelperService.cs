/*
 * Creates the settings, criteria and field lists that the import/export screens work with, then
 * runs an export and raises ExportProgress while it runs. A caller gets the fields for a type,
 * sets IsSelected on the ones it wants, and passes them with the criteria to ExportFile, which
 * returns a flag.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.ImportExportService
{
    /// <summary>
    /// Settings, rules and the export of the import/export screens.
    /// </summary>
    public interface IImportExportHelperService : IService, IValidator
    {
        event ExportProgress ExportProgress;

        IImportExportSettings GetNewImportExportSettings();

        IExportCriteria GetNewExportCriterias();

        IList<IExportField> GetAvailableFieldsForExport(Type t);

        bool ExportFile(ImportExportSubTypes type, string filename, string format, bool firstLineIsHeader, IList<IExportField> fields, IExportCriteria expCriterias);

        IEnumerable<ICustomListValue> GetCustomListValues(int index);

        ICustomList GetCustomListByType(CustomListType type, int index);
    }
}
