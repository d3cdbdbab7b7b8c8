/*
 * Checks the round trip of a supplier bill through a purchase template. A bill is built in memory,
 * turned into a template, stored and read back, and a new bill is made from it. The template
 * action then records a bill under a custom number. The shared TestCompanyFile fixture supplies
 * the company file and services, so suppliers and templates added here stay in the same data as
 * the other tests in the class.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.DataAccessLayer;
using Huxley.Services.Tests.Accounting;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class PurchaseEventTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseEventTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Asks the fixture's application for a service of type T bound to the fixture's company
        /// file.
        /// </summary>
        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        [Fact]
        public void BillFromTemplate_OnTheDefaultPayablesAccount_WithTheLinesTax_AndTheActionRecordsIt()
        {
            // The bill's header account is the company's default purchase-event account, so the
            // test can later check that the made bill keeps it.
            var payables = Service<IDefaultAccountSettingsService>().GetDefaultAccount(DefaultAccountSettingType.PurchaseEventAccount).AccountId;
            var supplierId = _file.NewSupplier("Spotless Cleaning", "SUP-CLEAN");
            var bills = Service<IPurchaseEventService>();
            var bill = bills.GetNewItem();
            bill.AccountId = payables;
            bill.Memo = "Cleaning";
            bill.CardId = supplierId;
            var line = (PurchaseEventLine)bills.GetNewLine();
            line.AccountId = 22;
            line.Amount.Value = 100m;
            line.Description = "Office cleaning";
            // With the GST code on a 100 line, both the made bill and the recorded bill are
            // expected to carry 10 of tax, a tenth of the amount.
            line.TaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            bill.Lines.Add(line);
            var templates = Service<IPurchaseEventTemplateService>();
            // The template is built from the unsaved bill, so nothing is stored until InsertItem.
            // InsertItem returns the stored template, whose Id the rest of the test relies on.
            var template = templates.CreateTemplateFromEvent(bill);
            template.Name = "Cleaning";
            template = templates.InsertItem(template);

            // The template is read back by Id instead of being reused from memory, so the
            // assertions test what was stored.
            var made = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));
            Assert.Equal(template.Id, made.SourceTemplateId);
            Assert.Equal("Cleaning", made.Memo);
            Assert.Equal(payables, made.AccountId);
            Assert.Equal(10m, made.Lines.OfType<IPurchaseEventLine>().Single().TaxTransaction.EffectiveTaxAmount.Value);

            // UseCustomNumber with CustomNumber makes the recorded bill take PB0300 as its event
            // number, which the read-back asserts.
            var action = new CreatePurchaseEventFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "PB0300" };
            IBaseTransferEvent recorded;
            // The action works inside the caller's unit of work, and nothing reaches the store
            // until SubmitChanges. That submit must come before the bill is read back through the
            // service.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                recorded = Service<ISAPICreatePurchaseEventFromTemplateActionService>().PerformAction(uow, action, new DateTime(2026, 9, 1));
                uow.SubmitChanges();
            }
            var read = bills.GetItemById(recorded.Id);
            Assert.Equal("PB0300", read.EventId);
            Assert.Equal(100m, read.Amount.Value);
            Assert.Equal(10m, read.EffectiveTaxAmount.Value);
        }
    }
}
