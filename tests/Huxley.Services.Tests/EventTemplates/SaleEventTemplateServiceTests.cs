/*
 * Tests the sale template service. One case checks that inserting a template validates its lines.
 * The other carries a customer invoice through a template to a recorded sale and its journal.
 * Services come from the shared TestCompanyFile fixture, so customers and templates added here
 * stay in the company file the other tests in the class use.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class SaleEventTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleEventTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        /// <summary>
        /// Picks the first income account that is not a header, so lines go to an account that can
        /// take amounts. First throws if the company file has no such account.
        /// </summary>
        private int IncomeAccount => Service<IAccountService>().GetAllItems().First(a => a.AccountType == AccountType.Income && !a.IsHeader).Id;

        [Fact]
        public void InsertItem_OfATemplateWithTwoFreightLinesOrTwoLayouts_IsRefused()
        {
            var templates = Service<ISaleEventTemplateService>();
            var template = templates.GetNewItem();
            template.Name = "Mixed";
            // Two freight lines break the one-freight-line rule, and a professional line beside a
            // miscellaneous one mixes layouts. The test expects both codes in the one exception,
            // so validation must report every failure found rather than stopping at the first.
            template.Lines.Add(templates.GetNewFreightLine());
            template.Lines.Add(templates.GetNewFreightLine());
            template.Lines.Add(templates.GetNewProfessionalLine());
            template.Lines.Add(templates.GetNewMiscellaneousLine());

            var error = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(template));
            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.CannotAddMoreThanOneFreightLine);
            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.MultipleLayoutTypes);
        }

        [Fact]
        public void InvoiceFromTemplate_HasTheCustomerAndTheLinesTax_AndTheActionRecordsIt_OnTradeDebtors()
        {
            var cards = Service<ICardService>();
            var customer = cards.GetNewCustomer();
            customer.CompanyName = "Harbour Cafe";
            customer.Identifier = "CUS-TPL";
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            var customerId = cards.InsertItem(customer).Id;

            var sales = Service<ISaleEventService>();
            var sale = sales.GetNewItem();
            sale.CardId = customerId;
            sale.Memo = "Monthly bookkeeping";
            var line = (SaleEventLine)sales.GetNewLine();
            line.AccountId = IncomeAccount;
            line.Amount.Value = 300m;
            line.Description = "Bookkeeping";
            // GST on the 300 line gives the 30 of tax asserted on both the made invoice and the
            // recorded one.
            line.TaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            sale.Lines.Add(line);
            var templates = Service<ISaleEventTemplateService>();
            var template = templates.CreateTemplateFromEvent(sale);
            template.Name = "Bookkeeping";
            template = templates.InsertItem(template);

            // The made invoice keeps the template's customer and links back to the template
            // through SourceTemplateId.
            var made = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));
            Assert.Equal(template.Id, made.SourceTemplateId);
            Assert.Equal(customerId, made.CardId);
            Assert.Equal(30m, made.Lines.OfType<ISaleEventLine>().Single().TaxTransaction.EffectiveTaxAmount.Value);

            // The custom number IV0300 is used as the recorded sale's event number. PerformAction
            // runs in the caller's unit of work, so the sale is stored only once SubmitChanges
            // runs.
            var action = new CreateSaleEventFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "IV0300" };
            IBaseTransferEvent recorded;
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                recorded = Service<ISAPICreateSaleEventFromTemplateActionService>().PerformAction(uow, action, new DateTime(2026, 9, 1));
                uow.SubmitChanges();
            }
            var read = sales.GetItemById(recorded.Id);
            Assert.Equal("IV0300", read.EventId);
            Assert.Equal(300m, read.Amount.Value);
            Assert.Equal(30m, read.EffectiveTaxAmount.Value);
            // The account with identifier 1-1200 is looked up as the trade debtors account that
            // the sale's journal should debit.
            var tradeDebtors = Service<IAccountService>().GetAccountByIdentifier("1-1200").Id;
            var journal = Service<IJournalService>().GetTransactionsByEvent(recorded.Id).Single();
            // The recorded sale posts one journal. Its debit on trade debtors is the tax-inclusive
            // total: 300 plus 30 of tax gives 330.
            Assert.Equal(330m, journal.JournalLines.Single(l => l.AccountId == tradeDebtors && !l.IsCredit).Amount.Value);
        }
    }
}
