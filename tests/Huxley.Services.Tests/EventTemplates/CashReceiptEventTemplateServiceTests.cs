/*
 * Checks that a cash receipt template built from an unsaved receipt gives back events with its
 * line and the GST worked out. It also checks that the recurring action records such a receipt
 * under a custom number. The 220 receipt line is saved in the template as tax-inclusive, so events
 * made from it carry 200 net and 20 of tax. The action runs in its own unit of work, which is
 * submitted before the receipt is read back.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class CashReceiptEventTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashReceiptEventTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        [Fact]
        public void ReceiptFromTemplate_HasItsLinesWithTheirTax_AndTheActionRecordsIt()
        {
            var receipts = Service<ICashReceiptService>();
            var receipt = receipts.GetNewItem();
            receipt.AccountId = _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);
            // The event's amount is net of tax (its tax is journalled against the bank account): 220 with GST is 200.
            receipt.Amount.Value = 200m;
            receipt.Memo = "Sublet";
            var line = (CashReceiptEventLine)receipts.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 220m;
            line.Description = "Sublet income";
            line.TaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            receipt.Lines.Add(line);
            var templates = Service<ICashReceiptEventTemplateService>();
            // Only the template is inserted; the receipt it was made from is never saved.
            var template = templates.CreateTemplateFromEvent(receipt);
            template.Name = "Sublet";
            template.TaxInclusiveAmounts = true;
            template = templates.InsertItem(template);

            // The template is read back by Id, so the event is built from the stored template.
            var made = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));
            Assert.Equal(template.Id, made.SourceTemplateId);
            // The 220 inclusive amount splits into 200 net and 20 of GST, the figures asserted
            // here and below.
            Assert.Equal(200m, made.Lines.Single().Amount.Value);
            Assert.Equal(20m, ((CashReceiptEventLine)made.Lines.Single()).TaxTransaction.EffectiveTaxAmount.Value);

            // Setting UseCustomNumber with CustomNumber gives the recorded receipt CR0300 as its
            // event number.
            var action = new CreateCashReceiptEventFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "CR0300" };
            IBaseTransferEvent recorded;
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                recorded = Service<ISAPICreateCashReceiptEventFromTemplateActionService>().PerformAction(uow, action, new DateTime(2026, 9, 1));
                uow.SubmitChanges();
            }
            var read = receipts.GetItemById(recorded.Id);
            Assert.Equal("CR0300", read.EventId);
            Assert.Equal("Sublet income", read.Lines.Single().Description);
            // The recorded receipt keeps the 20 of tax from the template's tax-inclusive line.
            Assert.Equal(20m, read.EffectiveTaxAmount.Value);
        }
    }
}
