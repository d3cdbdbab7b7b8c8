/*
 * Answers the import-service contract when no import type has been chosen. A single shared
 * instance answers identity queries: main and sub type are both Empty, IsEmptyService is true and
 * there is no inner service. The data, format, duplicate-check, company file and application
 * members throw a HuxleyImportException carrying the ImportTypeNotSpecified validation code.
 * Callers can therefore check IsEmptyService or IsSameType first, and any attempt to read or
 * import data through it fails with that validation result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    public class EmptyImportService : IIntEmptyImportService
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one; Cache is still
        /// settable on it, so a value set by one caller is seen by every other caller.
        /// </summary>
        public static EmptyImportService Instance
        {
            get
            {
                return instance;
            }
        }

        public IDataCache Cache { get; set; }

        private EmptyImportService()
        {
        }

        private static readonly EmptyImportService instance = new EmptyImportService();

        /// <summary>
        /// Builds a fresh exception on every read, so each throw raises its own object.
        /// </summary>
        private static HuxleyImportException EmptyServiceException
        {
            get
            {
                return new HuxleyImportException(new ValidationResult(ValidationCodes.ImportTypeNotSpecified), "Import type not specified");
            }
        }

        public IEnumerable<string> GetFormats()
        {
            throw EmptyServiceException;
        }

        public IEnumerable<IImportExportPropertyInfo> GetProperties(object[] parameters)
        {
            throw EmptyServiceException;
        }

        public IImportExportContext OpenData(Stream stream, string dataFormat, bool hasHeader)
        {
            throw EmptyServiceException;
        }

        public IEnumerable<string> GetHeader(IImportExportContext data)
        {
            throw EmptyServiceException;
        }

        public bool IsHuxleyFileFormat(IImportExportContext context)
        {
            throw EmptyServiceException;
        }

        public void VerifyPropertyMappings(IEnumerable<PropertyMapping> mappings, object[] parameters)
        {
            throw EmptyServiceException;
        }

        public IEnumerable<IImportResult> ImportData(IImportExportContext context, IEnumerable<PropertyMapping> mappings, object[] parameters, bool suppressChanges)
        {
            throw EmptyServiceException;
        }

        public event ImportProgress ImportProgress;

        public DuplicateCheckMode AcceptableMode
        {
            get
            {
                throw EmptyServiceException;
            }
        }

        public IdentifyBy AcceptableIdentifyBy
        {
            get
            {
                throw EmptyServiceException;
            }
        }

        public DuplicateCheckMode GetAcceptableMode(IdentifyBy identifyBy)
        {
            throw EmptyServiceException;
        }

        public VALNEVIK.Huxley.API.Core.ICompanyFile CompanyFile
        {
            get
            {
                throw EmptyServiceException;
            }
        }

        public VALNEVIK.Huxley.API.Core.IApplication Application
        {
            get
            {
                throw EmptyServiceException;
            }
        }

        /// <summary>
        /// Returns null rather than throwing, so callers that unwrap the inner service get no
        /// service instead of an exception.
        /// </summary>
        public IImportService InternalService
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reports Empty; assigning either type throws NotImplementedException, so the type pair
        /// can never be changed.
        /// </summary>
        public ImportExportTypes MainType
        {
            get
            {
                return ImportExportTypes.Empty;
            }
            set
            {
                throw new NotImplementedException("Readonly");
            }
        }

        public ImportExportSubTypes SubType
        {
            get
            {
                return ImportExportSubTypes.Empty;
            }
            set
            {
                throw new NotImplementedException("Readonly");
            }
        }

        /// <summary>
        /// True only when both arguments are Empty; for example (Empty, Empty) gives true, while
        /// any other main type gives false.
        /// </summary>
        public bool IsSameType(ImportExportTypes mainType, ImportExportSubTypes subType)
        {
            return MainType == mainType && SubType == subType;
        }

        public bool IsEmptyService
        {
            get { return true; }
        }
    }
}
