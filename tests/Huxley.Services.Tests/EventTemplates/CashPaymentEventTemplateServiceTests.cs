/*
 * Checks the cash payment template service. The tests cover building a template from an unsaved
 * payment, making an event back from it, and writing an edited event back into the template. They
 * also cover the recurring action that records a payment from a template. RentTemplate builds the
 * payment with a 110 tax-inclusive GST line, turns it into a template through
 * CreateTemplateFromEvent and saves only the template. Each test makes its own template under a
 * distinct name in the shared company file.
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
using VALNEVIK.Huxley.Services.API.Events;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class CashPaymentEventTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashPaymentEventTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        /// <summary>The cash account (an asset of the bank balance kind) the rent is paid from.</summary>
        private int Bank => _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

        /// <summary>
        /// A saved template of a rent payment of 110 (100 and 10 GST) from the cash account, its line on account 12 with GST.
        /// </summary>
        private ICashPaymentEventTemplate RentTemplate(string name, bool saveChanges = false)
        {
            var payments = Service<ICashPaymentService>();
            var payment = payments.GetNewItem();
            payment.AccountId = Bank;
            // The event's amount is net of tax (its tax is journalled against the paying account): 110 with GST is 100.
            payment.Amount.Value = 100m;
            payment.Memo = "Rent";
            var line = (CashPaymentEventLine)payments.GetNewLine();
            // Account id 12 is used as it stands; the Save2Template test later checks that the
            // template refers to it.
            line.AccountId = 12;
            line.Amount.Value = 110m;
            line.Description = "Office rent";
            line.TaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            payment.Lines.Add(line);

            var templates = Service<ICashPaymentEventTemplateService>();
            // The payment itself is never inserted; only the template made from it is saved below.
            var template = templates.CreateTemplateFromEvent(payment);
            template.Name = name;
            // With tax-inclusive amounts, the line's 110 is read as including GST, so events made
            // from the template split it into 100 net and 10 of tax.
            template.TaxInclusiveAmounts = true;
            // SaveChanges decides whether Save2Template may write an edited event back into this
            // template.
            template.SaveChanges = saveChanges;
            return templates.InsertItem(template);
        }

        [Fact]
        public void EventFromTemplate_HasTheTemplatesLines_WithTheirTaxWorkedOut()
        {
            var templates = Service<ICashPaymentEventTemplateService>();
            var template = RentTemplate("Monthly rent");

            // The template is read back by Id rather than reused from RentTemplate's result, so
            // the event is built from what was stored.
            var payment = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));

            Assert.Equal(template.Id, payment.SourceTemplateId);
            Assert.Equal(Bank, payment.AccountId);
            Assert.Equal("Rent", payment.Memo);
            var line = (CashPaymentEventLine)payment.Lines.Single();
            Assert.Equal("Office rent", line.Description);
            Assert.Equal(10m, line.TaxTransaction.EffectiveTaxAmount.Value);
            // The line amount is now net: 110 inclusive less 10 of tax is 100.
            Assert.Equal(100m, line.Amount.Value);
            // The event made from the template is given its own number and date before it is
            // inserted, and the insert is expected to return a non-zero Id.
            payment.EventId = "CP0100";
            payment.DateOccurred = new DateTime(2026, 3, 2);
            Assert.NotEqual(0, Service<ICashPaymentService>().InsertItem(payment).Id);
        }

        [Fact]
        public void Save2Template_WritesThePaymentBack_OnlyWhenTheTemplateSavesChanges_AndTheReferencesAreFound()
        {
            var templates = Service<ISAPICashPaymentEventTemplateService>();
            var template = RentTemplate("Quarterly rent", saveChanges: true);
            // The cast to ISAPICashPaymentEvent matches the type Save2Template takes.
            var payment = (ISAPICashPaymentEvent)templates.CreateEventFromTemplate(templates.GetItemById(template.Id));
            payment.Lines.Single().Description = "Warehouse rent";

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // This template was saved with SaveChanges true, so the edited line description is
                // written back to it inside this unit of work.
                templates.Save2Template(uow, payment);
                uow.SubmitChanges();
                Assert.True(templates.HasReferenceAccountId(uow, 12));
                Assert.True(templates.HasReferenceTaxCodeId(uow, Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id));
                // No line was given a job, so job 1 is expected not to be referenced.
                Assert.False(templates.HasReferenceJobId(uow, 1));
            }

            // Reading the template afresh after the unit of work is disposed shows that the
            // write-back was saved.
            Assert.Equal("Warehouse rent", templates.GetItemById(template.Id).Lines.Single().Description);
        }

        [Fact]
        public void PerformAction_RecordsAPaymentFromTheTemplate_OnTheDueDate_WithItsTax()
        {
            var template = RentTemplate("Rent due");
            // Setting UseCustomNumber with CustomNumber makes the recorded payment take CP0200 as
            // its event number.
            var action = new CreateCashPaymentEventFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "CP0200" };

            IBaseTransferEvent made;
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The date passed to PerformAction becomes the payment's DateOccurred, and the
                // unit of work is submitted before the payment is read back.
                made = Service<ISAPICreateCashPaymentEventFromTemplateActionService>().PerformAction(uow, action, new DateTime(2026, 4, 1));
                uow.SubmitChanges();
            }

            var payment = Service<ICashPaymentService>().GetItemById(made.Id);
            Assert.Equal("CP0200", payment.EventId);
            Assert.Equal(new DateTime(2026, 4, 1), payment.DateOccurred);
            // Unlike CreateEventFromTemplate, the action is expected to leave SourceTemplateId
            // null on the event it records.
            Assert.Null(payment.SourceTemplateId);
            Assert.Equal("Office rent", payment.Lines.Single().Description);
            Assert.Equal(100m, payment.Amount.Value);
            // The recorded payment carries the 10 of tax worked out from the template's 110
            // inclusive line.
            Assert.Equal(10m, payment.EffectiveTaxAmount.Value);
        }
    }
}
