/*
 * Exposes the import/export entry points of a company file: building default settings and empty
 * export criteria, listing exportable fields, running an export, and validating settings before an
 * import or export. An export runs in three steps. First, the exportable fields of an entity type
 * are found by reflecting over its ImportExportAttribute markers. Then the caller marks the fields
 * it wants and passes them to ExportFile, which turns them into property mappings and a positional
 * criteria array. Finally ExportFile hands them to a per-subtype export service created from the
 * company file's application, and forwards that service's progress events to this class's own
 * ExportProgress subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Registered as the implementation of IImportExportHelperService; everything it creates
    /// (settings, child services) is bound to the company file passed to the constructor.
    /// </summary>
    [RegisterProfiledType(typeof(IImportExportHelperService))]
    public class ImportExportHelperService : Service, IImportExportHelperService
    {

        #region Fields

        /// <summary>
        /// Copy of the base class's CompanyFile taken in the constructor, typed as ISAPICompanyFile
        /// so the product profile's compliance region and product code can be read when filtering
        /// export fields.
        /// </summary>
        private ISAPICompanyFile _companyFile;
        /// <summary>
        /// Backing field for the lazily created ImportHelperService; null until the property is
        /// first read.
        /// </summary>
        private IImportHelperService _importHelperService;

        #endregion

        #region Events

        /// <summary>
        /// Raised once for every progress event of the export service that ExportFile is currently
        /// running, with that service as sender, so callers never need to subscribe to the inner
        /// service themselves.
        /// </summary>
        public event ExportProgress ExportProgress;

        #endregion

        #region Properties

        public IImportHelperService ImportHelperService
        {
            // Created on first access through the application's service factory and cached, so
            // later reads return the same instance for the life of this helper.
            get { return _importHelperService ?? (_importHelperService = CompanyFile.Application.CreateService<IImportHelperService>(CompanyFile)); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The base Service constructor receives the company file first, which is why CompanyFile
        /// is already set when it is copied below.
        /// </summary>
        public ImportExportHelperService(ICompanyFile company) : base(company)
        {
            // Captured once here; later reads of the product profile in
            // GetAvailableFieldsForExport go through this field rather than the base property.
            _companyFile = CompanyFile;
        }

        #endregion

        #region Import-Export Service interface implementation and Events

        /// <summary>
        /// Returns a fresh settings object with no operation selected and enum defaults, so a
        /// caller must set ImportExportOperation to Import or Export before the validation methods
        /// below check anything.
        /// </summary>
        public IImportExportSettings GetNewImportExportSettings()
        {
            IImportExportSettings settings = new ImportExportSettings(CompanyFile);
            // None keeps ValidateDomainProperty from running either the import or the export
            // checks until the operation is chosen.
            settings.ImportExportOperation = ImportExportOperation.None;
            settings.ImportExportFormat = default(ImportExportFormat);
            settings.ImportExportFirstLine = default(ImportExportFirstLine);
            return settings;
        }

        /// <summary>
        /// Each call returns a new, unshared criteria object; ExportFile later casts it back to the
        /// concrete ExportCriteria, so callers should pass this instance rather than their own
        /// IExportCriteria implementation.
        /// </summary>
        public IExportCriteria GetNewExportCriterias()
        {
            return new ExportCriteria();
        }

        /// <summary>
        /// Builds the list of fields a user may pick for exporting type t, reading every public
        /// property of t and each ImportExportAttribute on it. A property with several such
        /// attributes can yield several fields; one with none yields nothing, and a type with no
        /// marked properties gives an empty list, never null.
        /// </summary>
        public IList<IExportField> GetAvailableFieldsForExport(Type t)
        {
            IList<IExportField> fields = new List<IExportField>();
            foreach (var info in t.GetProperties())
            {
                foreach (ImportExportAttribute attribute in info.GetCustomAttributes(typeof (ImportExportAttribute),
                                                                                     false))
                {
                    // Attributes that cannot be exported, or have no label to show or map by, are
                    // dropped before the region and product checks.
                    if (attribute.CanExport && !string.IsNullOrEmpty(attribute.Label))
                    {
                        // An attribute passes when it targets the company's compliance region or
                        // is marked Global; for example an attribute for another region is skipped
                        // even if its product matches.
                        if (attribute.Region == _companyFile.ProductProfile.ComplianceRegion ||
                            attribute.Region == ComplianceRegion.Global)
                        {
                            // Same rule for the product: the company's product code or Global;
                            // both this and the region check must pass.
                            if (attribute.Product == _companyFile.ProductProfile.ProductCode ||
                                attribute.Product == ProductCode.Global)
                            {
                                var exportField = new ExportField();
                                exportField.Label = attribute.Label;
                                // The numeric value of the attribute's enum member serves as the
                                // column order, so Order follows the enum declaration rather than
                                // the property order of t; ExportFile later uses it as the column
                                // number.
                                exportField.Order = (int)attribute.Attribute;
                                exportField.ImportExportAttribute = attribute.Attribute;
                                // Marker text for the field picker: "*" when the attribute is
                                // mandatory, otherwise "^" when it belongs to a key group
                                // (KeyGroup > 0), otherwise empty. A mandatory attribute with
                                // KeyGroup 2 still shows "*" because the mandatory test comes
                                // first.
                                exportField.IsMandatory = attribute.IsMandatory ? "*" :
                                                              attribute.KeyGroup > 0 ? "^" : String.Empty;
                                fields.Add(exportField);
                            }
                        }
                    }
                }
            }
            // Fields appear in property-reflection order, not sorted by Order.
            return fields;
        }

        /// <summary>
        /// Runs one export of the given subtype and reports whether the export service handed back
        /// a stream. Only the fields marked IsSelected take part. The header row is written only
        /// when firstLineIsHeader is true, and the criteria go to the service as a positional
        /// object array built by GetCriterias.
        /// </summary>
        public bool ExportFile(ImportExportSubTypes type, string filename, string format, bool firstLineIsHeader, IList<IExportField> fields, IExportCriteria expCriterias)
        {
            IList<string> colNameList = new List<string>();
            IExportService exportService = null;
            // The cast means expCriterias must be null or an ExportCriteria; null yields a null
            // criteria array.
            object[] criterias = GetCriterias(type, (ExportCriteria)expCriterias);

            var propertyMappings = new List<PropertyMapping>();
            // This first instance is replaced inside the loop before use and is never added to the
            // list.
            var propertyMapping = new PropertyMapping();

            foreach (var field in fields)
            {
                // Unselected fields are skipped entirely, so the mappings and the header names
                // stay the same length and in the same order.
                if (field.IsSelected)
                {
                    propertyMapping = new PropertyMapping();
                    // The column number comes from the field's Order (the attribute's enum value),
                    // and the mapped property name is the field's Label.
                    propertyMapping.ColumnNumber = field.Order;
                    propertyMapping.Property = field.Label;
                    propertyMappings.Add(propertyMapping);
                    // Header text uses the field's Name, not its Label, and is collected whether
                    // or not a header will be written.
                    colNameList.Add(field.Name);
                }
            }
           
            // Picks the export service for the subtype; each service is created new for this call,
            // so the progress handler attached below belongs to this export only.
            switch (type)
            {
                // Tax codes use one service in two modes; IsConsolidated is set right after
                // creation and before ExportData runs.
                case ImportExportSubTypes.TaxCodesNotConsolidated:
                    exportService = CompanyFile.Application.CreateService<ITaxCodeExportService>(CompanyFile);
                    ((ITaxCodeExportService)exportService).IsConsolidated = false;
                    break;
                case ImportExportSubTypes.TaxCodesConsolidated:
                    exportService = CompanyFile.Application.CreateService<ITaxCodeExportService>(CompanyFile);
                    ((ITaxCodeExportService)exportService).IsConsolidated = true;
                    break;
                case ImportExportSubTypes.GeneralLedgerAccounts:
                    exportService = CompanyFile.Application.CreateService<IAccountExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.AccountBudgets:
                    exportService = CompanyFile.Application.CreateService<IAccountBudgetExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.Activities:
                    exportService = CompanyFile.Application.CreateService<IActivitySlipExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.ActivitiesDetails:
                    exportService = CompanyFile.Application.CreateService<IActivityExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.Items:
                    exportService = CompanyFile.Application.CreateService<IItemExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.Jobs:
                    exportService = CompanyFile.Application.CreateService<IJobExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.CustomListValues:
                    exportService = CompanyFile.Application.CreateService<ICustomListValueExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.GeneralJournals:
                    exportService =
                        CompanyFile.Application.CreateService<IGeneralJournalExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.CashPayments:
                    exportService = CompanyFile.Application.CreateService<ICashPaymentExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.CashReceipts:
                    exportService = CompanyFile.Application.CreateService<ICashReceiptExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.InventoryAdjustments:
                    exportService =
                        CompanyFile.Application.CreateService<IInventoryAdjustmentExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.TransactionJournals:
                    exportService =
                        CompanyFile.Application.CreateService<ITransactionJournalExportService>(CompanyFile);
                    break;
                // All four card kinds share one card export service; the card kind reaches it only
                // as the first criteria value built in GetCriterias.
                case ImportExportSubTypes.CardsCustomer:
                case ImportExportSubTypes.CardsSupplier:
                case ImportExportSubTypes.CardsEmployee:
                case ImportExportSubTypes.CardsPersonal:
                    exportService = CompanyFile.Application.CreateService<ICardExportService>(CompanyFile);
                    break;
                case ImportExportSubTypes.CardsContactsLogs:
                    exportService = CompanyFile.Application.CreateService<IContactLogExportService>(CompanyFile);
                    break;
                // The five sale register subtypes share the sale export service; the status and
                // sale type that tell them apart travel in the criteria array.
                case ImportExportSubTypes.SaleServiceResigerInvoices:
                case ImportExportSubTypes.SaleServiceResigerProforms:
                case ImportExportSubTypes.SaleProfessionalResigerInvoices:
                case ImportExportSubTypes.SaleProfessionalResigerProforms:
                case ImportExportSubTypes.SaleTimeBillingInvoices:
                    exportService = CompanyFile.Application.CreateService<ISaleExportService>(CompanyFile);
                    break;

                // Likewise the four purchase register subtypes share the purchase export service
                // and differ only in their criteria.
                case ImportExportSubTypes.PurchaseResigerServiceInvoices:
                case ImportExportSubTypes.PurchaseResigerServiceProforms:
                case ImportExportSubTypes.PurchaseResigerProfessionalInvoices:
                case ImportExportSubTypes.PurchaseResigerProfessionalProforms:
                    exportService = CompanyFile.Application.CreateService<IPurchaseExportService>(CompanyFile);
                    break;

                case ImportExportSubTypes.TimeSheets:
                    exportService = CompanyFile.Application.CreateService<ITimeSheetExportService>(CompanyFile);
                    break;
            }

            // Subscribed before ExportData so that progress raised during the export reaches
            // exportService_ExportProgress and then this class's ExportProgress event.
            exportService.ExportProgress += exportService_ExportProgress;
            
            // Declared outside the try so the finally block and the return statement can both see
            // what ExportData returned.
            Stream outputstream = null;
            try
            {
                // The second argument is always passed as null; the header list is passed only
                // when the first line should be a header, otherwise null.
                outputstream = exportService.ExportData(format,
                                                 propertyMappings,
                                                 null,
                                                 criterias,
                                                 filename,
                                                 firstLineIsHeader ? colNameList : null);
            }
            finally
            {
                // The returned stream is disposed here whether ExportData returned normally or
                // not; if ExportData throws, the exception still propagates after this block.
                if (outputstream != null)
                    outputstream.Dispose();
            }

            // Success means only that ExportData gave back a non-null stream; the stream is
            // already disposed at this point, and only its reference is compared.
            return outputstream != null;
        }

        /// <summary>
        /// Relays each progress event unchanged, keeping the inner service as sender, and does
        /// nothing when no one is subscribed.
        /// </summary>
        void exportService_ExportProgress(object sender, ExportProgressEventArgs args)
        {
            if (ExportProgress != null)
                ExportProgress.Invoke(sender, args);
        }

        /// <summary>
        /// A new custom list value service is created on every call; index is handed straight to
        /// GetValuesByList.
        /// </summary>
        public IEnumerable<ICustomListValue> GetCustomListValues(int index)
        {
            ICustomListValueService service = CompanyFile.Application.CreateService<ICustomListValueService>(CompanyFile);
            return service.GetValuesByList(index);
        }

        /// <summary>
        /// Looks up a single custom list by its type and index through a newly created custom list
        /// service.
        /// </summary>
        public ICustomList GetCustomListByType(CustomListType type, int index)
        {
            ICustomListService service = CompanyFile.Application.CreateService<ICustomListService>(CompanyFile);
            return service.GetCustomListByTypeIndex(type, index);
        }

        #endregion

        #region GetCritireas

        /// <summary>
        /// Turns the criteria object into the positional array that the export service for each
        /// subtype receives. The slot order set here is exactly what ExportData gets. Returns null
        /// when expCriterias is null or the subtype has no case below, for example Items, Jobs, tax
        /// codes or account budgets.
        /// </summary>
        private object[] GetCriterias(ImportExportSubTypes type, ExportCriteria expCriterias)
        {
            object[] criterias = null;

            if (expCriterias != null)
            {
                switch (type)
                {
                    // Two slots: the balance date, then the thirteenth-period option.
                    case ImportExportSubTypes.GeneralLedgerAccounts:
                        criterias = new object[2];
                        criterias[0] = expCriterias.BalanceAsAt;
                        criterias[1] = expCriterias.ThirteenPeriodOption;
                        break;
                    // Three slots: from date, to date, then the identifiers.
                    case ImportExportSubTypes.Activities:
                    case ImportExportSubTypes.TimeSheets:
                    case ImportExportSubTypes.CardsContactsLogs:
                        criterias = new object[3];
                        criterias[0] = expCriterias.FromDate;
                        criterias[1] = expCriterias.ToDate;
                        criterias[2] = expCriterias.Identifiers;
                        break;
                    // Journal-style transactions use only the date range, in two slots.
                    case ImportExportSubTypes.GeneralJournals:
                    case ImportExportSubTypes.CashPayments:
                    case ImportExportSubTypes.CashReceipts:
                    case ImportExportSubTypes.InventoryAdjustments:
                        criterias = new object[2];
                        criterias[0] = expCriterias.FromDate;
                        criterias[1] = expCriterias.ToDate;
                        break;
                    // Three slots: the date range, then the source journal as text. Disbursement
                    // and Receipt sources take their text from the matching sub-type property, and
                    // any unmatched enum value leaves the text empty.
                    case ImportExportSubTypes.TransactionJournals:
                        string journalType = string.Empty;
                        switch (expCriterias.SourceJournal)
                        {
                            case SourceJournal.All:
                                journalType = "All";
                                break;
                            case SourceJournal.Disbursement:
                                // Only read when the source is Disbursement; for example
                                // DisbursementJournalType.PayBills yields "Pay Bills".
                                switch (expCriterias.DisbursementJournalType)
                                {
                                    case DisbursementJournalType.Disbursements:
                                        journalType = "Disbursements";
                                        break;
                                    case DisbursementJournalType.CustomerRefunds:
                                        journalType = "Customer Refunds";
                                        break;
                                    case DisbursementJournalType.EmployeePaycheques:
                                        journalType = "Employee Paycheques";
                                        break;
                                    case DisbursementJournalType.PayBills:
                                        journalType = "Pay Bills";
                                        break;
                                    case DisbursementJournalType.SpendMoney:
                                        journalType = "Spend Money";
                                        break;
                                    case DisbursementJournalType.TransferMoney:
                                        journalType = "Transfer Money";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case SourceJournal.General:
                                journalType = "General";
                                break;
                            case SourceJournal.Inventory:
                                journalType = "Inventory";
                                break;
                            case SourceJournal.Purchase:
                                journalType = "Purchases";
                                break;
                            case SourceJournal.Receipt:
                                // Only read when the source is Receipt; for example
                                // ReceiptJournalType.SupplierRefunds yields "Supplier Refunds".
                                switch (expCriterias.ReceiptJournalType)
                                {
                                    case ReceiptJournalType.Receipts:
                                        journalType = "Receipts";
                                        break;
                                    case ReceiptJournalType.ReceiveMoney:
                                        journalType = "Receive Money";
                                        break;
                                    case ReceiptJournalType.ReceivePayments:
                                        journalType = "Receive Payments";
                                        break;
                                    case ReceiptJournalType.SupplierRefunds:
                                        journalType = "Supplier Refunds";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case SourceJournal.Sale:
                                journalType = "Sales";
                                break;
                            default:
                                break;
                        }
                        // The array is built after the nested switches so the journal text is
                        // final; an unmatched source gives an empty string rather than null.
                        criterias = new object[3];
                        criterias[0] = expCriterias.FromDate;
                        criterias[1] = expCriterias.ToDate;
                        criterias[2] = journalType;
                        break;
                    // Card subtypes use six slots: the card kind text, identifiers, postcode, then
                    // the three custom list values. The four card cases differ only in the first
                    // slot.
                    case ImportExportSubTypes.CardsCustomer:
                        criterias = new object[6];
                        criterias[0] = "Customer";
                        criterias[1] = expCriterias.Identifiers;
                        criterias[2] = expCriterias.Postcode;
                        criterias[3] = expCriterias.CustomListValue1;
                        criterias[4] = expCriterias.CustomListValue2;
                        criterias[5] = expCriterias.CustomListValue3;
                        break;
                    case ImportExportSubTypes.CardsSupplier:
                        criterias = new object[6];
                        criterias[0] = "Supplier";
                        criterias[1] = expCriterias.Identifiers;
                        criterias[2] = expCriterias.Postcode;
                        criterias[3] = expCriterias.CustomListValue1;
                        criterias[4] = expCriterias.CustomListValue2;
                        criterias[5] = expCriterias.CustomListValue3;
                        break;
                    case ImportExportSubTypes.CardsEmployee:
                        criterias = new object[6];
                        criterias[0] = "Employee";
                        criterias[1] = expCriterias.Identifiers;
                        criterias[2] = expCriterias.Postcode;
                        criterias[3] = expCriterias.CustomListValue1;
                        criterias[4] = expCriterias.CustomListValue2;
                        criterias[5] = expCriterias.CustomListValue3;
                        break;
                    case ImportExportSubTypes.CardsPersonal:
                        criterias = new object[6];
                        criterias[0] = "Personal";
                        criterias[1] = expCriterias.Identifiers;
                        criterias[2] = expCriterias.Postcode;
                        criterias[3] = expCriterias.CustomListValue1;
                        criterias[4] = expCriterias.CustomListValue2;
                        criterias[5] = expCriterias.CustomListValue3;
                        break;
                    // Sale register subtypes use five slots: status text, sale type text,
                    // identifiers, from date, to date.
                    case ImportExportSubTypes.SaleServiceResigerInvoices:
                    case ImportExportSubTypes.SaleServiceResigerProforms:
                    case ImportExportSubTypes.SaleProfessionalResigerInvoices:
                    case ImportExportSubTypes.SaleProfessionalResigerProforms:
                    case ImportExportSubTypes.SaleTimeBillingInvoices:
                        // Both strings start empty, so an unmatched status or subtype still passes
                        // an empty string rather than null.
                        string saleStatus=string.Empty,saleType = string.Empty;
                        switch (expCriterias.SaleStatus)
                        {
                            case ExportSaleRegisterType.Open:
                                saleStatus = "Open";
                                break;
                            case ExportSaleRegisterType.Credit:
                                saleStatus = "Credit";
                                break;
                            case ExportSaleRegisterType.Closed:
                                saleStatus = "Closed";
                                break;
                            case ExportSaleRegisterType.Invoices:
                                saleStatus = "All Invoices";
                                break;
                            case ExportSaleRegisterType.Order:
                                saleStatus = "Orders";
                                break;
                            case ExportSaleRegisterType.Quote:
                                saleStatus = "Quotes";
                                break;
                            case ExportSaleRegisterType.All:
                                saleStatus = "All Sales";
                                break;
                            default:
                                break;
                        }
                        // The sale type text is picked by the export subtype, not by any property
                        // of the criteria object.
                        switch (type)
                        {
                            case ImportExportSubTypes.SaleServiceResigerInvoices:
                                saleType = "Service";
                                break;
                            case ImportExportSubTypes.SaleServiceResigerProforms:
                                saleType = "Item";
                                break;
                            case ImportExportSubTypes.SaleTimeBillingInvoices:
                                saleType = "Miscellaneous";
                                break;
                            case ImportExportSubTypes.SaleProfessionalResigerInvoices:
                                saleType = "Professional";
                                break;
                            case ImportExportSubTypes.SaleProfessionalResigerProforms:
                                saleType = "Time Billing";
                                break;
                            default:
                                break;
                        }
                        // Slot order here is status, type, identifiers, then dates, which differs
                        // from the date-first layout used by the journal cases above.
                        criterias = new object[5];
                        criterias[0] = saleStatus;
                        criterias[1] = saleType;
                        criterias[2] = expCriterias.Identifiers;
                        criterias[3] = expCriterias.FromDate;
                        criterias[4] = expCriterias.ToDate;
                        break;
                    // Purchase register subtypes follow the same five-slot layout as sales:
                    // status, purchase type, identifiers, from date, to date.
                    case ImportExportSubTypes.PurchaseResigerServiceInvoices:
                    case ImportExportSubTypes.PurchaseResigerServiceProforms:
                    case ImportExportSubTypes.PurchaseResigerProfessionalInvoices:
                    case ImportExportSubTypes.PurchaseResigerProfessionalProforms:
                        string purchaseStatus = string.Empty, purchaseType = string.Empty;
                        switch (expCriterias.PurchaseStatus)
                        {
                            case ExportPurchaseRegisterType.Open:
                                purchaseStatus = "Open";
                                break;
                            case ExportPurchaseRegisterType.Credit:
                                // The Credit member of the purchase status enum is sent as the
                                // text "Debit".
                                purchaseStatus = "Debit";
                                break;
                            case ExportPurchaseRegisterType.Closed:
                                purchaseStatus = "Closed";
                                break;
                            case ExportPurchaseRegisterType.Bills:
                                purchaseStatus = "All Bills";
                                break;
                            case ExportPurchaseRegisterType.Order:
                                purchaseStatus = "Orders";
                                break;
                            case ExportPurchaseRegisterType.Quote:
                                purchaseStatus = "Quotes";
                                break;
                            case ExportPurchaseRegisterType.All:
                                purchaseStatus = "All Purchases";
                                break;
                            default:
                                break;
                        }

                        // PurchaseResigerServiceInvoices gives "Service", ServiceProforms "Item",
                        // ProfessionalInvoices "Professional" and ProfessionalProforms
                        // "Miscellaneous".
                        switch (type)
                        {
                            case ImportExportSubTypes.PurchaseResigerServiceInvoices:
                                purchaseType = "Service";
                                break;
                            case ImportExportSubTypes.PurchaseResigerServiceProforms:
                                purchaseType = "Item";
                                break;
                            case ImportExportSubTypes.PurchaseResigerProfessionalProforms:
                                purchaseType = "Miscellaneous";
                                break;
                            case ImportExportSubTypes.PurchaseResigerProfessionalInvoices:
                                purchaseType = "Professional";
                                break;
                             default:
                                break;
                        }

                        criterias = new object[5];
                        criterias[0] = purchaseStatus;
                        criterias[1] = purchaseType;
                        criterias[2] = expCriterias.Identifiers;
                        criterias[3] = expCriterias.FromDate;
                        criterias[4] = expCriterias.ToDate;
                        break;

                    // Subtypes without criteria leave the array null.
                    default:
                        break;
                }
            }
            // Null is a normal result here and is passed straight on to ExportData.
            return criterias;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validating without a property name produces no results, because each check below runs
        /// only when the property name matches its own name exactly.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ValidateDomainProperty(entity, null);
        }

        /// <summary>
        /// Checks one named property of an import/export settings object; any other entity type
        /// gives an empty list.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ValidateDomainProperty(entity, propertyName);
        }

        /// <summary>
        /// Runs the checks that fit the settings' operation. For Import it checks the import type
        /// and the file name, for Export the export type, and for None (the default from
        /// GetNewImportExportSettings) nothing. Each check itself returns early unless propertyName
        /// is its own property, so a single call adds at most one result.
        /// </summary>
        private IEnumerable<IValidationResult> ValidateDomainProperty(object entity, string propertyName)
        {
            var result = new List<IValidationResult>();
            var settings = entity as IImportExportSettings;
            // A non-settings entity makes the cast give null, which skips both branches.
            if (settings != null && settings.ImportExportOperation == ImportExportOperation.Import)
            {
                ValidateImportType(propertyName, result, settings);
                ValidateImportFileName(propertyName, result, settings);
            }
            
            // Checked separately from the import branch; since an operation has one value, at most
            // one branch runs.
            if (settings != null && settings.ImportExportOperation == ImportExportOperation.Export)
            {
                ValidateExportType(propertyName, result, settings);
            }
            
            // Always a list, possibly empty, never null.
            return result;
        }

        /// <summary>
        /// Validates each name in turn and joins the results in the order given; a name listed
        /// twice is checked twice and can report the same error twice.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var result = new List<IValidationResult>();
            foreach (var p in propertyNames)
            {
                // Goes through the one-name overload, so names that match no check simply add
                // nothing.
                result.AddRange(Validate(entity, p));
            }
            return result;
        }

        /// <summary>
        /// Reports IncorrectImportExportType when an export has no type chosen; it acts only when
        /// asked about "ImportExportType".
        /// </summary>
        private void ValidateExportType(string propertyName, List<IValidationResult> result, IImportExportSettings settings)
        {
            if (propertyName != "ImportExportType")
                return;

            // None is the only value rejected; any other type passes this check.
            if (settings.ImportExportType == ImportExportTypes.None)
            {
                result.Add(new ValidationResult(ValidationCodes.IncorrectImportExportType, Severity.Error)
                               {
                                   PropertyName = "ImportExportType",
                                   Severity = Severity.Error,
                                   BusinessObject = settings
                               });
            }
        }

        /// <summary>
        /// Reports ImportTypeNotMatchFile when no import type is set, passing the import file name
        /// as the message parameter; it acts only when asked about "ImportType".
        /// </summary>
        private void ValidateImportType(string propertyName, List<IValidationResult> result, IImportExportSettings settings)
        {
            if (propertyName != "ImportType")
                return;

            if (settings.ImportType == ImportExportTypes.None)
            {
                result.Add(new ValidationResult(ValidationCodes.ImportTypeNotMatchFile, Severity.Error)
                               {
                                   PropertyName = "ImportType",
                                   Severity = Severity.Error,
                                   Parameters = new object[] {settings.ImportFileName},
                                   BusinessObject = settings
                               });
            }
        }

        /// <summary>
        /// Reports FileNotExisted when the import file cannot be found, passing the file name as
        /// the message parameter; it acts only when asked about "ImportFileName".
        /// </summary>
        private void ValidateImportFileName(string propertyName, List<IValidationResult> result, IImportExportSettings settings)
        {
            if (propertyName != "ImportFileName")
                return;

            // File.Exists returns false rather than throwing for a null, empty or malformed path,
            // so those cases also produce this error.
            if (!System.IO.File.Exists(settings.ImportFileName))
            {
                result.Add(new ValidationResult(ValidationCodes.FileNotExisted, Severity.Error)
                               {
                                   PropertyName = "ImportFileName",
                                   Severity = Severity.Error,
                                   Parameters = new object[] { settings.ImportFileName },
                                   BusinessObject = settings
                               });
            }
        }

        /// <summary>
        /// No rule descriptors are exposed for any type; the result is null rather than an empty
        /// sequence, so callers must check for null before enumerating.
        /// </summary>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return null;
        }
        #endregion
    }
}
