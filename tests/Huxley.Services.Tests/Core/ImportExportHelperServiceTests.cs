/*
 * Covers the import/export helper and the send-to-accountant helper on the shared fixture file.
 * The tests cover settings validation, zipping data files and reports, and delimited exports of
 * customers, journals and sales filtered by criteria. A round trip exports accounts and customers
 * and imports them through the import bridge into a fresh copy of the template. Exports go to
 * temporary files that each test deletes. Column order, header rows, filters and progress are
 * checked on the lines written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Core.ImportExport;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class ImportExportHelperServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ImportExportHelperServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Settings_NeedAnImportOrExportType_AndNoTypeMeansTheEmptyImport()
        {
            var service = _file.Application.CreateService<IImportExportHelperService>(_file.CompanyFile);
            var settings = service.GetNewImportExportSettings();

            settings.ImportExportOperation = ImportExportOperation.Export;
            settings.ImportExportType = ImportExportTypes.None;
            // With Export chosen and no type, validating only ImportExportType yields exactly
            // IncorrectImportExportType; setting Cards then clears it.
            var exportCodes = service.Validate(settings, "ImportExportType").Select(r => r.Code).ToList();
            settings.ImportExportType = ImportExportTypes.Cards;

            Assert.Equal(new[] { ValidationCodes.IncorrectImportExportType }, exportCodes);
            Assert.Empty(service.Validate(settings, "ImportExportType"));
            // EmptyImportService.Instance reports itself as empty and throws HuxleyImportException
            // when asked for formats.
            Assert.True(EmptyImportService.Instance.IsEmptyService);
            Assert.Throws<HuxleyImportException>(() => EmptyImportService.Instance.GetFormats());
        }

        [Fact]
        public void SendToAccountant_ZipsTheDataFilesAndReports_AndRemovesThem()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Three data files and one PDF report are written to a fresh temp folder, each holding
            // its own name as text.
            foreach (var name in new[] { "MYOBAO.TXT", "BASLINK.TXT", "EXTRACT.INF", "Reconciliation Report.pdf" })
            {
                File.WriteAllText(Path.Combine(folder, name), name);
            }
            var helper = _file.Application.CreateService<ISendToAccountantServiceHelper>(_file.CompanyFile);

            // With the last argument true, the source files are removed: afterwards the folder
            // holds only the two archives.
            helper.CompressFiles(SendToAccountantOption.BasAndGlData, folder, Path.Combine(folder, "Data.mye"), true);
            helper.CompressReports(folder, Path.Combine(folder, "Reports.zip"), true);

            using (var data = ZipFile.OpenRead(Path.Combine(folder, "Data.mye")))
            using (var reports = ZipFile.OpenRead(Path.Combine(folder, "Reports.zip")))
            {
                // The BasAndGlData option zips the three data files in this order and leaves the
                // PDF out; CompressReports takes only the PDF.
                Assert.Equal(new[] { "MYOBAO.TXT", "BASLINK.TXT", "EXTRACT.INF" }, data.Entries.Select(e => e.Name));
                Assert.Equal("Reconciliation Report.pdf", reports.Entries.Single().Name);
            }
            Assert.Equal(new[] { "Data.mye", "Reports.zip" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            Directory.Delete(folder, true);
        }

        private static IExportField Field(string label, string name, int order, bool selected = true)
        {
            // Label is the entity property read, Name is the header text, and Order is the column
            // position; a field that is not selected is left out of the output.
            return new ExportField { Label = label, Name = name, Order = order, IsSelected = selected };
        }

        [Fact]
        public void ExportFile_WritesTheCustomersWithTheIdentifiers_InColumnOrder_WithAHeader()
        {
            // With the Identifiers criterion "QX", only the customer whose identifier is "XQ" is
            // exported, and the "Z" customer is not.
            _file.NewCustomer("Acme, Ltd", 0m, "XQ");
            _file.NewCustomer("Other", 0m, "Z");
            var service = _file.Application.CreateService<IImportExportHelperService>(_file.CompanyFile);
            var progress = new List<int>();
            service.ExportProgress += (sender, args) => progress.Add(args.PercentComplete);
            var criterias = (ExportCriteria)service.GetNewExportCriterias();
            criterias.Identifiers = "QX";
            var fileName = Path.GetTempFileName();

            // Passing true writes a header row. Columns follow Order rather than array order, so
            // Identifiers comes first, and the comma inside "Acme, Ltd" is quoted.
            var done = service.ExportFile(ImportExportSubTypes.CardsCustomer, fileName, ImportExportFormat.CommaSeparated.ToString(), true,
                new[] { Field("CompanyName", "Co./Last Name", 2), Field("Identifier", "Identifiers", 1), Field("Notes", "Notes", 3, false) }, criterias);

            Assert.True(done);
            Assert.Equal(new[] { "Identifiers,Co./Last Name", "XQ,\"Acme, Ltd\"" }, File.ReadAllLines(fileName));
            // For this export, progress is reported once, at 100.
            Assert.Equal(new[] { 100 }, progress);
            File.Delete(fileName);
        }

        [Fact]
        public void ExportFile_WritesTheGeneralJournalsDatedInTheRange_TabSeparated()
        {
            var journals = _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);
            foreach (var (id, date) in new[] { ("GJ0101", new DateTime(2026, 8, 4)), ("GJ0102", new DateTime(2026, 9, 10)) })
            {
                var entry = journals.GetNewItem();
                entry.EventId = id;
                entry.DateOccurred = date;
                entry.Memo = "accrual " + id;
                // Each journal balances: a debit and a credit of 50 on two accounts given by
                // record id.
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 22, IsCredit = false, AmountValue = 50m });
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 50m });
                journals.InsertItem(entry);
            }
            var service = _file.Application.CreateService<IImportExportHelperService>(_file.CompanyFile);
            var criterias = (ExportCriteria)service.GetNewExportCriterias();
            // Only FromDate is set, and it falls between the two journal dates, so only the later
            // journal is written; passing false gives no header row.
            criterias.FromDate = new DateTime(2026, 9, 1);
            var fileName = Path.GetTempFileName();

            service.ExportFile(ImportExportSubTypes.GeneralJournals, fileName, ImportExportFormat.TabDelimited.ToString(), false,
                new[] { Field("EventId", "Journal Number", 1), Field("Memo", "Memo", 2) }, criterias);

            // Tab-delimited output joins the two selected columns with a tab.
            Assert.Equal(new[] { "GJ0102\taccrual GJ0102" }, File.ReadAllLines(fileName));
            File.Delete(fileName);
        }

        [Fact]
        public void ExportFile_WritesTheSalesOfTheStatus()
        {
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.EventId = "IVX001";
            sale.CardId = _file.NewCustomer("S");
            sale.DateOccurred = new DateTime(2026, 3, 2);
            sale.AccountId = 11;
            var line = sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 100m;
            sale.Lines.Add(line);
            // SetTax applies the GST code to the sale, and its result is what gets inserted.
            sales.InsertItem(sales.SetTax(sale, 0, _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST")));
            var service = _file.Application.CreateService<IImportExportHelperService>(_file.CompanyFile);
            var criterias = (ExportCriteria)service.GetNewExportCriterias();
            var fileName = Path.GetTempFileName();
            // The same criteria object and temp file are reused: each call sets the status,
            // overwrites the file and reads it back.
            Func<ExportSaleRegisterType, string[]> export = status =>
            {
                criterias.SaleStatus = status;
                service.ExportFile(ImportExportSubTypes.SaleServiceResigerInvoices, fileName, "TabDelimited", false, new[] { Field("EventId", "Invoice No.", 1) }, criterias);
                return File.ReadAllLines(fileName);
            };

            // The new invoice is listed under the open status, and neither the closed nor the
            // credit export lists it.
            Assert.Equal(new[] { "IVX001" }, export(ExportSaleRegisterType.Open));
            Assert.Empty(export(ExportSaleRegisterType.Closed));
            Assert.Empty(export(ExportSaleRegisterType.Credit));
            File.Delete(fileName);
        }

        [Fact]
        public void Import_ThroughTheBridge_AddsTheExportedAccountsAndCustomersToANewFile_AndRefusesACardWithNoName()
        {
            var account = _file.Service<IAccountService>().GetNewItem();
            account.Identifier = "6-1357";
            account.AccountName = "Window Cleaning";
            account.AccountType = AccountType.Expense;
            account.Level = 2;
            account.TaxCodeId = 1;
            // The account and the customer are saved in the fixture file first, so the exports
            // carry known rows over to the new file.
            _file.Service<IAccountService>().InsertItem(account);
            _file.NewCustomer("Harbour Traders", 0m, "CUS-IMP");
            var service = _file.Service<IImportExportHelperService>();
            // Two temp export files and a new company file path in the temp folder; all three are
            // deleted at the end.
            string accountFile = Path.GetTempFileName(), cardFile = Path.GetTempFileName(), newFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hux");
            service.ExportFile(ImportExportSubTypes.GeneralLedgerAccounts, accountFile, "CommaSeparated", true,
                new[] { Field("Identifier", "Identifier", 1), Field("AccountName", "AccountName", 2), Field("AccountType", "AccountType", 3), Field("Level", "Level", 4), Field("TaxCodeId", "TaxCodeId", 5) },
                service.GetNewExportCriterias());
            service.ExportFile(ImportExportSubTypes.CardsCustomer, cardFile, "TabDelimited", true,
                new[] { Field("Identifier", "Identifier", 1), Field("CompanyName", "CompanyName", 2), Field("SellingDetails.TaxCodeId", "SellingDetails.TaxCodeId", 3), Field("SellingDetails.FreightTaxCodeId", "SellingDetails.FreightTaxCodeId", 4) },
                service.GetNewExportCriterias());
            // A customer row with an empty name column is appended to the tab-delimited export, so
            // the import has one row to refuse.
            File.AppendAllText(cardFile, "CUS-NONAME\t\t1\t1\n");
            // The import targets a fresh copy of the template, not the fixture's open file.
            TestCompanyFile.CopyTemplate(newFile);
            // The bridge is created without a company file; each Import call is given a Connection
            // to the target file instead.
            var bridge = _file.Application.CreateService<IImportBridgeService>(null);

            List<RecordResult> accountResults, cardResults;
            using (var accounts = File.OpenRead(accountFile))
                accountResults = bridge.Import(new Connection(newFile), new ImportSettings { ImportSubType = ImportExportSubTypes.GeneralLedgerAccounts }, ImportExportFormat.CommaSeparated, accounts).ToList();
            using (var cards = File.OpenRead(cardFile))
                cardResults = bridge.Import(new Connection(newFile), new ImportSettings { ImportSubType = ImportExportSubTypes.CardsCustomer }, ImportExportFormat.TabDelimited, cards).ToList();

            // There is one result per data row, which is why one header line is subtracted from
            // each file's line count.
            Assert.Equal(File.ReadAllLines(accountFile).Length - 1, accountResults.Count);
            Assert.Equal(File.ReadAllLines(cardFile).Length - 1, cardResults.Count);
            // The appended row with no name is the last result, skipped with SkippedLevel1Error
            // and carrying a validation result on CompanyName.
            Assert.Equal(ImportResultType.SkippedLevel1Error, cardResults.Last().Type);
            Assert.Contains(cardResults.Last().ValidationResults, r => r.PropertyName == "CompanyName");
            // A separate Application opens the imported file and logs in as the administrator to
            // read the rows back.
            var application = new Application();
            using (var companyFile = application.GetCompanyFileWithFileKeyData(new Connection(newFile)))
            {
                application.CreateService<ILoginService>(companyFile).Login(TestCompanyFile.Administrator, string.Empty);
                var imported = application.CreateService<IAccountService>(companyFile).GetAllItems().Single(a => a.Identifier == "6-1357");
                var customer = application.CreateService<ICardService>(companyFile).GetCardByIdentifier("CUS-IMP");
                // The account keeps its name, type and tax code, and the customer keeps its type,
                // name and selling tax code; the refused card is absent.
                Assert.Equal(("Window Cleaning", AccountType.Expense, (int?)1), (imported.AccountName, imported.AccountType, imported.TaxCodeId));
                Assert.Equal((CardType.Customer, "Harbour Traders", (int?)1), (customer.Type, customer.CompanyName, ((ICustomer)customer).SellingDetails.TaxCodeId));
                Assert.Null(application.CreateService<ICardService>(companyFile).GetCardByIdentifier("CUS-NONAME"));
            }
            foreach (var path in new[] { accountFile, cardFile, newFile })
                File.Delete(path);
        }
    }
}
