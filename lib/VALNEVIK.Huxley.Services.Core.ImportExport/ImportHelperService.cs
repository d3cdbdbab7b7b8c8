/*
 * Import reads the whole stream into field arrays first. It then works out the property each
 * column fills and picks the entity service for the subtype. The generic Import makes one item per
 * data line, fills it through SetValue and saves it, adding one RecordResult per line in file
 * order. The separator and the property paths go through ExportServiceBase's GetSeparator,
 * GetValue and FindProperty, so a file the export writes maps back onto the same properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Imports a delimited file as ExportServiceBase writes one: tab- or comma-separated, quoted as in CSV, one line a
    /// record of the kind that the settings' subtype names. Each column's name (the header's, or the mappings' in
    /// column-number order) is the property it fills ("A.B" a nested one), read as the export writes its type; an empty
    /// field leaves the new record's value. Each record is made and saved through the kind's entity service
    /// (GetNewItem, InsertItem) and gets a result: saved, saved with warnings, or refused with its validation errors.
    /// </summary>
    [RegisterProfiledType(typeof(IImportHelperService))]
    public class ImportHelperService : Service, IImportHelperService
    {
        public ImportHelperService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// The results are built into a list before returning, so every record has already been
        /// saved or refused when the call returns.
        /// </summary>
        public IEnumerable<RecordResult> Import(Stream importData, ImportExportFormat fileFormat, ImportExportFirstLine firstLine, ImportSettings settings, IEnumerable<PropertyMapping> mappings, object[] parameters, ImportProgress progress)
        {
            var lines = new List<string[]>();
            // The parser detects a byte-order mark's encoding, and its last argument leaves
            // importData open. Quoted fields with doubled quotes read back as the export's Quote
            // writes them.
            using (var parser = new TextFieldParser(importData, new UTF8Encoding(false), true, true))
            {
                // The format's enum name goes back through GetSeparator, so CommaSeparated gives a
                // comma and every other format gives a tab.
                parser.SetDelimiters(ExportServiceBase<object>.GetSeparator(fileFormat.ToString()));
                // Spaces around a field are kept, so a value round-trips exactly, and a field of
                // only spaces is not empty and is still set.
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                    lines.Add(parser.ReadFields());
            }
            // Mappings win over the file's first line. For example, mappings (2, "Name") and (1,
            // "Identifier") give ["Identifier", "Name"], so field 0 fills Identifier, as the
            // export orders its columns. Without mappings, the first line's fields are the
            // property names.
            var properties = mappings != null ? mappings.OrderBy(m => m.ColumnNumber).Select(m => m.Property).ToArray() : lines.FirstOrDefault();
            // The first line is dropped only when it is declared a header; otherwise it is
            // imported as a record too.
            var records = lines.Skip(firstLine == ImportExportFirstLine.Header ? 1 : 0).ToList();

            switch (settings.ImportSubType)
            {
                case ImportExportSubTypes.TaxCodesConsolidated:
                case ImportExportSubTypes.TaxCodesNotConsolidated:
                    return Import(Create<ITaxCodeService>(), null, properties, records, progress);
                case ImportExportSubTypes.GeneralLedgerAccounts:
                    return Import(Create<IAccountService>(), null, properties, records, progress);
                case ImportExportSubTypes.AccountBudgets:
                    return Import(Create<IAccountBudgetService>(), null, properties, records, progress);
                case ImportExportSubTypes.Activities:
                    return Import(Create<IActivitySlipService>(), null, properties, records, progress);
                case ImportExportSubTypes.ActivitiesDetails:
                    return Import(Create<IActivityService>(), null, properties, records, progress);
                case ImportExportSubTypes.Items:
                    return Import(Create<IItemService>(), null, properties, records, progress);
                case ImportExportSubTypes.Jobs:
                    return Import(Create<IJobService>(), null, properties, records, progress);
                case ImportExportSubTypes.CustomListValues:
                    return Import(Create<ICustomListValueService>(), null, properties, records, progress);
                case ImportExportSubTypes.GeneralJournals:
                    return Import(Create<IGeneralAccountingService>(), null, properties, records, progress);
                case ImportExportSubTypes.CashPayments:
                    return Import(Create<ICashPaymentService>(), null, properties, records, progress);
                case ImportExportSubTypes.CashReceipts:
                    return Import(Create<ICashReceiptService>(), null, properties, records, progress);
                case ImportExportSubTypes.InventoryAdjustments:
                    return Import(Create<IInventoryAdjustmentEventService>(), null, properties, records, progress);
                case ImportExportSubTypes.CardsCustomer:
                case ImportExportSubTypes.CardsSupplier:
                case ImportExportSubTypes.CardsEmployee:
                case ImportExportSubTypes.CardsPersonal:
                    // A card's kind is the subtype's (the card service makes a new card of each kind).
                    var cards = Create<ICardService>();
                    // The default arm serves CardsPersonal, the only other subtype that reaches
                    // this switch.
                    Func<ICard> newCard = settings.ImportSubType switch
                    {
                        ImportExportSubTypes.CardsCustomer => cards.GetNewCustomer,
                        ImportExportSubTypes.CardsSupplier => cards.GetNewSupplier,
                        ImportExportSubTypes.CardsEmployee => cards.GetNewEmployee,
                        _ => cards.GetNewPersonal
                    };
                    return Import(cards, newCard, properties, records, progress);
                case ImportExportSubTypes.CardsContactsLogs:
                    return Import(Create<IContactLogService>(), null, properties, records, progress);
                case ImportExportSubTypes.SaleServiceResigerInvoices:
                case ImportExportSubTypes.SaleServiceResigerProforms:
                case ImportExportSubTypes.SaleProfessionalResigerInvoices:
                case ImportExportSubTypes.SaleProfessionalResigerProforms:
                case ImportExportSubTypes.SaleTimeBillingInvoices:
                    // All five sale subtypes go to the one sale event service, and the subtype
                    // itself is not passed on.
                    return Import(Create<ISaleEventService>(), null, properties, records, progress);
                case ImportExportSubTypes.PurchaseResigerServiceInvoices:
                case ImportExportSubTypes.PurchaseResigerServiceProforms:
                case ImportExportSubTypes.PurchaseResigerProfessionalInvoices:
                case ImportExportSubTypes.PurchaseResigerProfessionalProforms:
                    return Import(Create<IPurchaseEventService>(), null, properties, records, progress);
                case ImportExportSubTypes.TimeSheets:
                    return Import(Create<ITimesheetEntryService>(), null, properties, records, progress);
                default:
                    // No kind (or transaction journals, which the events post and no one saves).
                    throw new HuxleyImportException(new ValidationResult(ValidationCodes.ImportTypeNotSpecified), "Import type not specified");
            }
        }

        private T Create<T>()
        {
            return CompanyFile.Application.CreateService<T>(CompanyFile);
        }

        /// <summary>
        /// When newItem is given, it replaces service.GetNewItem, so the caller chooses how each
        /// new item is made, as the card subtypes do.
        /// </summary>
        private List<RecordResult> Import<T>(IBusinessObjectService<T> service, Func<T> newItem, string[] properties, List<string[]> records, ImportProgress progress)
            where T : class, IAggregateRoot
        {
            var results = new List<RecordResult>();
            foreach (var fields in records)
            {
                var item = newItem != null ? newItem() : service.GetNewItem();
                // Fields past the last property are ignored, and a short line leaves the remaining
                // properties as the new item had them.
                for (int i = 0; i < fields.Length && i < properties.Length; i++)
                {
                    if (fields[i].Length > 0)
                        SetValue(item, properties[i], fields[i]);
                }
                // Only a HuxleyValidationException becomes a refused result. SetValue runs before
                // this try, so a field that fails to convert ends the whole import with its
                // exception.
                try
                {
                    IEnumerable<IValidationResult> validationResults;
                    // A null from InsertItem counts as refused. A saved item with any warning is
                    // LevelWarning, otherwise Succeeded, and the validation results are kept
                    // either way.
                    var saved = service.InsertItem(item, out validationResults);
                    results.Add(new RecordResult
                    {
                        Type = saved == null ? ImportResultType.SkippedLevel1Error
                            : validationResults.Any(r => r.Severity == Severity.Warning) ? ImportResultType.LevelWarning : ImportResultType.Succeeded,
                        ValidationResults = validationResults
                    });
                }
                catch (HuxleyValidationException e)
                {
                    results.Add(new RecordResult { Type = ImportResultType.SkippedLevel1Error, ValidationResults = e.Results });
                }
                // Progress is a whole percent of the lines done; with 3 records it reports 33, 66
                // and 100.
                if (progress != null)
                    progress(this, results.Count * 100 / records.Count);
            }
            return results;
        }

        /// <summary>Sets the property that the path names (found as the export finds it) to the text, read as the export writes its type.</summary>
        private static void SetValue(object record, string path, string text)
        {
            // Spaces are removed as GetValue removes them, so "Register . Balance" and
            // "Register.Balance" name the same property.
            path = path.Replace(" ", string.Empty);
            var split = path.LastIndexOf('.');
            // Example: "Register.Balance" splits at index 8, so the target is the record's
            // Register and the property is Balance. For a path with no dot, split is -1 and
            // Substring(0) below is the whole path.
            var target = split < 0 ? record : ExportServiceBase<object>.GetValue(record, path.Substring(0, split));
            var property = ExportServiceBase<object>.FindProperty(target.GetType(), path.Substring(split + 1));
            // A nullable property is converted as its underlying type (int? as int), because
            // Convert.ChangeType cannot produce a Nullable.
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Enums parse by name or by number as text. Other types convert through the current
            // culture, which the export's ToText also uses, so a file reads back under the same
            // culture settings.
            property.SetValue(target, type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.CurrentCulture));
        }
    }
}
