/*
 * Holds the choices for one import or export run and raises OnPropertyChangedEvent when one
 * changes. Export-side properties compare and raise the event inline. Import-side properties go
 * through SetPropertyValue, and the type, subtype, format, first-line, file name and identify-by
 * setters also empty the header and mapping lists built for the previous layout. Callers fill
 * ImportHeaders and ImportMappings, link columns with UpdateMapping or undo the links with
 * ResetMappings. Import outcomes collect in ImportResults and are counted again on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Every setter here reports changes through OnPropertyChangedEvent, inherited from
    /// BusinessObject.
    /// </summary>
    public class ImportExportSettings : BusinessObject, IImportExportSettings
    {
        /// <summary>
        /// Cast once in the constructor and used only to ask the application for services on
        /// demand.
        /// </summary>
        private readonly ISAPICompanyFile _companyFile;
        private string _fileName;
        private ImportExportOperation _importExportOperation;
        private Type _domainType;
        private ImportExportTypes _importExportType;
        private ImportExportSubTypes _importExportSubType;
        private ImportExportFormat _importExportFormat;
        private ImportExportFirstLine _importExportFirstLine;
        /// <summary>
        /// Nullable, so null is a third state beside true and false; the setter's lifted != treats
        /// a move from null to false as a change.
        /// </summary>
        private bool? _onlineInvoicePayment;
        private bool? _applySurcharge;
        private IList<IExportField> _exportFields;
        private IExportCriteria _exportCriteria;
        private DuplicateCheckMode _duplicateCheckMode;
        private IdentifyBy _identifyBy;
        /// <summary>
        /// The list instances never change, so anyone holding ImportHeaders or ImportMappings keeps
        /// seeing the same list while ClearImportHeadersAndMappings empties it in place.
        /// </summary>
        private readonly IList<ImportPropertyMapping> _importHeaders = new List<ImportPropertyMapping>();
        private readonly IList<ImportPropertyMapping> _importMappings = new List<ImportPropertyMapping>();
        private DuplicateCheckMode _importDuplicateCheckMode;
        private IdentifyBy _importIdentifyBy;
        private string _importFileName = "";
        private int _importFileLines;
        private string _importLogFileName = "";
        private ImportExportTypes _importType;
        private ImportExportSubTypes _importSubType;
        private ImportExportFormat _importFileFormat;
        private ImportExportFirstLine _importFirstLineContent;
        private ImportFileVersion _importFileVersion;

        /// <summary>
        /// Filled by callers through ImportResults and cleared only by ResetMappings; the import
        /// setters that clear headers and mappings leave it alone.
        /// </summary>
        private readonly List<IImportResult> _importResults = new List<IImportResult>();

        public ImportExportSettings(ICompanyFile companyFile)
        {
            // Direct cast: a company file that does not implement ISAPICompanyFile throws
            // InvalidCastException here, at construction.
            _companyFile = (ISAPICompanyFile)companyFile;
        }

        /// <summary>
        /// Always 0, whatever the settings hold.
        /// </summary>
        public override int Id
        {
            get { return 0; }
        }


        public string FileName
        {
            get { return _fileName; }
            set
            {
                // Raises the event only on a real change, so assigning the current value again is
                // silent; the other inline setters follow the same pattern.
                if (_fileName != value)
                {
                    _fileName = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("FileName"));
                }
            }
        }

        public ImportExportOperation ImportExportOperation
        {
            get { return _importExportOperation; }
            set
            {
                if (_importExportOperation != value)
                {
                    _importExportOperation = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportOperation"));
                }
            }
        }

        public Type DomainType
        {
            get { return _domainType; }
            set
            {
                if (_domainType != value)
                {
                    _domainType = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("DomainType"));
                }
            }
        }

        public ImportExportTypes ImportExportType
        {
            get { return _importExportType; }
            set
            {
                if (_importExportType != value)
                {
                    _importExportType = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportType"));
                }
            }
        }

        public ImportExportSubTypes ImportExportSubType
        {
            get { return _importExportSubType; }
            set
            {
                if (_importExportSubType != value)
                {
                    _importExportSubType = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportSubType"));
                }
            }
        }

        public ImportExportFormat ImportExportFormat
        {
            get { return _importExportFormat; }
            set
            {
                if (_importExportFormat != value)
                {
                    _importExportFormat = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportFormat"));
                }
            }
        }

        public ImportExportFirstLine ImportExportFirstLine
        {
            get { return _importExportFirstLine; }
            set
            {
                if (_importExportFirstLine != value)
                {
                    _importExportFirstLine = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ImportExportFirstLine"));
                }
            }
        }

        public bool? OnlineInvoicePayment
        {
            get { return _onlineInvoicePayment; }
            set
            {
                if (_onlineInvoicePayment != value)
                {
                    _onlineInvoicePayment = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("OnlineInvoicePayment"));
                }
            }
        }

        public bool? ApplySurcharge
        {
            get { return _applySurcharge; }
            set
            {
                if (_applySurcharge != value)
                {
                    _applySurcharge = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ApplySurcharge"));
                }
            }
        }

        public IList<IExportField> ExportFields
        {
            get { return _exportFields; }
            set
            {
                // Compares references, not contents: a new list with the same fields still raises
                // the event, while adding to the current list raises none.
                if (!ReferenceEquals(_exportFields, value))
                {
                    _exportFields = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ExportFields"));
                }
            }
        }

        public IExportCriteria ExportCriteria
        {
            get { return _exportCriteria; }
            set
            {
                if (!ReferenceEquals(_exportCriteria, value))
                {
                    _exportCriteria = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("ExportCriteria"));
                }
            }
        }

        public DuplicateCheckMode DuplicateCheckMode
        {
            get { return _duplicateCheckMode; }
            set
            {
                if (_duplicateCheckMode != value)
                {
                    _duplicateCheckMode = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("DuplicateCheckMode"));
                }
            }
        }

        public IdentifyBy IdentifyBy
        {
            get { return _identifyBy; }
            set
            {
                if (_identifyBy != value)
                {
                    _identifyBy = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("IdentifyBy"));
                }
            }
        }

        /// <summary>
        /// Returns the live list; callers add entries directly, and any of the layout setters below
        /// empties it.
        /// </summary>
        public IList<ImportPropertyMapping> ImportHeaders
        {
            get { return _importHeaders; }
        }

        public IList<ImportPropertyMapping> ImportMappings
        {
            get { return _importMappings; }
        }

        public IRetailManagerImportService ImportRetailManagerService
        {
            get
            {
                // Asks the application for the service on every read instead of keeping one here.
                return _companyFile.Application.CreateService<IRetailManagerImportService>(_companyFile);
            }
        }

        public IReceiveFromAccountantService ReceiveFromAccountantService
        {
            get
            {
                return _companyFile.Application.CreateService<IReceiveFromAccountantService>(_companyFile);
            }    
        }

        /// <summary>
        /// Stored and announced like the other flags; nothing in this class reads it.
        /// </summary>
        public bool SuppressChanges
        {
            get { return _suppressChanges; }
            set
            {
                if (_suppressChanges != value)
                {
                    _suppressChanges = value;
                    OnPropertyChangedEvent(this, new PropertyChangedEventArgs("SuppressChanges"));
                }
            }
        }

        /// <summary>
        /// Starts true; placed after its property, but field initializers still run before the
        /// constructor body.
        /// </summary>
        private bool _suppressChanges = true;

        /// <summary>
        /// Unlike ImportIdentifyBy, changing this leaves headers and mappings as they are.
        /// </summary>
        public DuplicateCheckMode ImportDuplicateCheckMode
        {
            get { return _importDuplicateCheckMode; }
            set
            {
                SetPropertyValue(ref _importDuplicateCheckMode, value, new[] { "ImportDuplicateCheckMode" });
            }
        }

        public IdentifyBy ImportIdentifyBy
        {
            get { return _importIdentifyBy; }
            set
            {
                // The callback empties headers and mappings before the change event fires, so
                // listeners reacting to ImportIdentifyBy already see empty lists.
                SetPropertyValue(ref _importIdentifyBy, value,
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportIdentifyBy" });
            }
        }

        public string ImportFileName
        {
            get { return _importFileName; }
            set
            {
                // Pointing at a different file empties headers and mappings, which callers then
                // rebuild for that file.
                SetPropertyValue(ref _importFileName, value,
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportFileName" });
            }
        }

        public int ImportFileLines
        {
            get { return _importFileLines; }
            set
            {
                // Plain update with no callback: headers and mappings survive a change of line
                // count.
                SetPropertyValue(ref _importFileLines, value, new[] { "ImportFileLines" });
            }
        }

        public string ImportLogFileName
        {
            get { return _importLogFileName; }
            set
            {
                SetPropertyValue(ref _importLogFileName, value, new[] { "ImportLogFileName" });
            }
        }

        public ImportExportTypes ImportType
        {
            get { return _importType; }
            set
            {
                SetPropertyValue(ref _importType, value, 
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportType" });
            }
        }

        public ImportExportSubTypes ImportSubType
        {
            get { return _importSubType; }
            set
            {
                SetPropertyValue(ref _importSubType, value,
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportSubType" });
            }
        }

        public ImportExportFormat ImportFileFormat
        {
            get { return _importFileFormat; }
            set
            {
                SetPropertyValue(ref _importFileFormat, value,
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportFileFormat" });
            }
        }

        public ImportExportFirstLine ImportFirstLineContent
        {
            get { return _importFirstLineContent; }
            set
            {
                SetPropertyValue(ref _importFirstLineContent, value,
                    () =>
                    {
                        ClearImportHeadersAndMappings();
                    }, new[] { "ImportFirstLineContent" });
            }
        }

        public ImportFileVersion ImportFileVersion
        {
            get { return _importFileVersion; }
            set
            {
                SetPropertyValue(ref _importFileVersion, value, new[] { "ImportFileVersion" });
            }
        }

        /// <summary>
        /// Exposes the live list; callers add results here, and the three counters below read from
        /// it.
        /// </summary>
        public IList<IImportResult> ImportResults
        {
            get { return _importResults; }
        }

        /// <summary>
        /// Each counter scans ImportResults on every read. Results of any other type fall into none
        /// of the three, so their sum can be lower than the list count.
        /// </summary>
        public int ImportRecordsWithoutError
        {
            get { return _importResults.Count(x => x.Type == ImportResultType.Succeeded); }
        }

        public int ImportRecordsSkipped
        {
            get { return _importResults.Count(x => x.Type == ImportResultType.SkippedLevel1Error); }
        }

        public int ImportRecordsWithWarning
        {
            get { return _importResults.Count(x => x.Type == ImportResultType.LevelWarning); }
        }

        /// <summary>
        /// Auto-property with no change notification, unlike the rest of the settings.
        /// </summary>
        public ImportMetadata ImportMetadata { get; set; }

        /// <summary>
        /// ColumnIndex -1 marks a mapping as linked to no column. The mapping and header entries
        /// stay in their lists; only their links and the previous results are removed.
        /// </summary>
        public void ResetMappings()
        {
            foreach (var m in _importMappings)
            {
                m.ColumnIndex = -1;
                m.Header = string.Empty;
            }

            foreach (var h in _importHeaders)
            {
                h.IsMapped = false;
            }

            _importResults.Clear();
        }

        public void UpdateMapping(string property, int columnIndex, string columnHeader)
        {
            // With no mappings the method returns before touching headers, so their IsMapped flags
            // keep their old values.
            if (_importMappings.Count == 0) return;

            // SingleOrDefault throws InvalidOperationException if two mappings share the property;
            // an unknown property changes no mapping but still refreshes the header flags below.
            var mapping = _importMappings.SingleOrDefault(x => x.Property == property);
            if (mapping != null)
            {
                mapping.ColumnIndex = columnIndex;
                mapping.Header = columnHeader;
            }

            foreach (var header in _importHeaders)
            {
                // Recomputes every header rather than just the old and new columns, so a column
                // freed by this move loses its flag. Example: moving a property from column 2 to 5
                // flags header 5 and unflags header 2 unless another mapping still uses column 2.
                header.IsMapped = _importMappings.Any(x => x.ColumnIndex == header.ColumnIndex);
            }
        }

        /// <summary>
        /// Shorthand for the overload below with no post-change callback.
        /// </summary>
        private void SetPropertyValue<T>(ref T internalStorage, T value, params string[] propertyNames)
        {
            SetPropertyValue(ref internalStorage, value, null, propertyNames);
        }

        private void SetPropertyValue<T>(ref T internalStorage, T value, Action postPropertyChange, params string[] propertyNames)
        {
            // Uses Equals, which boxes value types such as enums and compares strings by content;
            // an equal value returns without storing or notifying.
            if (internalStorage.Equals(value) == false)
            {
                internalStorage = value;

                // The callback runs after the new value is stored but before any event, so
                // handlers see both the new value and its side effects, such as emptied lists.
                if (postPropertyChange != null)
                {
                    postPropertyChange.Invoke();
                }

                // Each name raises its own event, so one change can notify several dependent
                // properties.
                if (propertyNames != null)
                {
                    foreach (var propertyName in propertyNames)
                    {
                        OnPropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
                    }
                }
            }
        }

        /// <summary>
        /// Empties both lists in place without raising any event of its own; the caller's property
        /// event follows.
        /// </summary>
        private void ClearImportHeadersAndMappings()
        {
            _importHeaders.Clear();
            _importMappings.Clear();
        }
    }
}
