/*
 * Imports one kind of record from a file into a company file. OpenData reads a stream into an
 * IImportExportContext, and GetHeader, IsHuxleyFileFormat and ImportData take that context as
 * their input. VerifyPropertyMappings and ImportData take the column mappings along with the same
 * object[] parameters that GetProperties accepts. ImportData yields one IImportResult per record,
 * and the ImportProgress event reports progress as a percentage.
 */
using System.Collections.Generic;
using System.IO;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Imports one kind of record from a file.
    /// </summary>
    public interface IImportService
    {
        /// <summary>
        /// Settable, so an IDataCache holding values between records can be handed to the service.
        /// </summary>
        IDataCache Cache { get; set; }

        IEnumerable<string> GetFormats();

        IEnumerable<IImportExportPropertyInfo> GetProperties(object[] parameters);

        IImportExportContext OpenData(Stream stream, string dataFormat, bool hasHeader);

        IEnumerable<string> GetHeader(IImportExportContext data);

        bool IsHuxleyFileFormat(IImportExportContext context);

        void VerifyPropertyMappings(IEnumerable<PropertyMapping> mappings, object[] parameters);

        IEnumerable<IImportResult> ImportData(IImportExportContext context, IEnumerable<PropertyMapping> mappings, object[] parameters, bool suppressChanges);

        event ImportProgress ImportProgress;

        DuplicateCheckMode AcceptableMode { get; }

        IdentifyBy AcceptableIdentifyBy { get; }

        DuplicateCheckMode GetAcceptableMode(IdentifyBy identifyBy);

        ICompanyFile CompanyFile { get; }

        IApplication Application { get; }

        ImportExportTypes MainType { get; set; }

        ImportExportSubTypes SubType { get; set; }

        bool IsSameType(ImportExportTypes mainType, ImportExportSubTypes subType);

        bool IsEmptyService { get; }
    }
}
