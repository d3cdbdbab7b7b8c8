/*
 * Checks general accounting event templates. The tests cover events made from a template, the
 * balance check on saving, clearing a removed job from template lines, and the recurring action
 * that records an entry. ExpenseTemplate builds an unsaved entry with a 110 GST debit on account
 * 22 and a 110 credit on account 12, so debits and credits agree. It then saves only the template
 * made from that entry. Events made from the template take the tax out of the debit line. Entries
 * recorded by the action carry no link back to the template.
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
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class GeneralAccountingEventTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public GeneralAccountingEventTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        /// <summary>
        /// A saved template of a 110 expense (account 22, with GST paid) against account 12.
        /// </summary>
        private IGeneralAccountingEventTemplate ExpenseTemplate(string name)
        {
            var entry = Service<IGeneralAccountingService>().GetNewItem();
            entry.Memo = "accrual";
            // The debit line holds the tax-inclusive 110 with GST, and the credit line has no tax
            // code, so both sides stay at 110.
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 22, AmountValue = 110m, Description = "rent",
                TaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 110m, Description = "accrued" });

            var templates = Service<IGeneralAccountingEventTemplateService>();
            var template = templates.CreateTemplateFromEvent(entry);
            template.Name = name;
            // Marking amounts as tax-inclusive is what makes events from this template split the
            // 110 debit into 100 and 10 of tax.
            template.TaxInclusiveAmounts = true;
            return templates.InsertItem(template);
        }

        [Fact]
        public void EventFromTemplate_HasTheTemplatesLines_WithTheTaxPaidTakenOutOfTheAmount()
        {
            var templates = Service<IGeneralAccountingEventTemplateService>();
            var template = ExpenseTemplate("Rent accrual");

            var entry = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));

            Assert.Equal(template.Id, entry.SourceTemplateId);
            // Lines keep the template's order, so index 0 is the debit and index 1 the credit.
            Assert.Equal(new[] { "rent", "accrued" }, entry.Lines.Select(l => l.Description));
            Assert.True(entry.Lines[1].IsCredit);
            // 110 inclusive less 10 of tax leaves 100 on the debit line.
            Assert.Equal(100m, entry.Lines[0].Amount.Value);
            Assert.Equal(10m, entry.Lines[0].TaxTransaction.EffectiveTaxAmount.Value);
            // The tax on this debit line is expected not to be marked as collected.
            Assert.False(entry.Lines[0].TaxTransaction.IsCollected);
        }

        [Fact]
        public void InsertItem_OfATemplateWhoseDebitsAndCreditsDiffer_IsRefused()
        {
            var templates = Service<IGeneralAccountingEventTemplateService>();
            var template = templates.GetNewItem();
            template.Name = "Unbalanced";
            // Debits total 110 and credits 100, a difference of 10, so the insert is expected to
            // be refused.
            template.Lines.Add(new GeneralAccountingEventLineTemplate { AccountId = 22, AmountValue = 110m });
            template.Lines.Add(new GeneralAccountingEventLineTemplate { AccountId = 12, IsCredit = true, AmountValue = 100m });

            var error = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(template));
            // The refusal carries the StockMovementAndExpenseDifferent code as it stands.
            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.StockMovementAndExpenseDifferent);
        }

        [Fact]
        public void RemovingAJob_ClearsItFromTheTemplateLinesThatReferToIt()
        {
            var templates = Service<IGeneralAccountingEventTemplateService>();
            // The template is read back and cast to the concrete type so that its first line's
            // JobId can be set.
            var template = (GeneralAccountingEventTemplate)templates.GetItemById(ExpenseTemplate("Job accrual").Id);
            ((GeneralAccountingEventLineTemplate)template.Lines[0]).JobId = 7;
            templates.UpdateItem(template);
            Assert.Equal(7, templates.GetItemById(template.Id).Lines[0].JobId);

            var service = Service<ISAPIGeneralAccountingEventTemplateService>();
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.True(service.HasReferenceJobId(uow, 7));
                // Removal runs in the same unit of work as the checks, and the check after
                // SubmitChanges expects no line to refer to job 7 any more.
                service.RemoveJobReferencedByEvents(uow, 7);
                uow.SubmitChanges();
                Assert.False(service.HasReferenceJobId(uow, 7));
            }

            var read = templates.GetItemById(template.Id);
            Assert.All(read.Lines, l => Assert.Null(l.JobId));
        }

        [Fact]
        public void PerformAction_RecordsTheEntryFromTheTemplate_OnTheDueDate()
        {
            var template = ExpenseTemplate("Monthly accrual");
            // Setting UseCustomNumber with CustomNumber gives the recorded entry GJ0300 as its
            // event number.
            var action = new CreateGeneralAccountingEventFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "GJ0300" };

            IGeneralAccountingEvent made;
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The date given to PerformAction becomes the DateOccurred of the recorded entry.
                made = (IGeneralAccountingEvent)Service<ISAPICreateGeneralAccountingEventFromTemplateActionService>().PerformAction(uow, action, new DateTime(2026, 8, 31));
                uow.SubmitChanges();
            }

            var entry = Service<IGeneralAccountingService>().GetItemById(made.Id);
            Assert.Equal("GJ0300", entry.EventId);
            Assert.Equal(new DateTime(2026, 8, 31), entry.DateOccurred);
            // The recorded entry is expected to keep no link to the template it came from.
            Assert.Null(entry.SourceTemplateId);
        }
    }
}
