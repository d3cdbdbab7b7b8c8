/*
 * Checks that a purchase quote template saved from an unsaved quote keeps the quote's card, so
 * that HasReferenceCardId reports that card id and not another one. The company file comes from a
 * fixture that xUnit shares across the class.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class PurchaseQuoteTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseQuoteTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void HasReferenceCardId_FindsTheTemplateMadeFromTheSuppliersQuote()
        {
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            // Card 12 is set as a bare id and the quote itself is never saved; only the template
            // built from it is stored.
            quote.CardId = 12;
            var line = quotes.GetNewItemLine();
            line.Description = "Paper";
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            line.Amount.Value = 80m;
            quote.Lines.Add(line);
            var templates = _file.Application.CreateService<IPurchaseQuoteTemplateService>(_file.CompanyFile);
            var template = templates.CreateTemplateFromEvent(quote);
            template.Name = "Stationery";
            templates.InsertItem(template);

            var service = _file.Application.CreateService<ISAPIPurchaseQuoteTemplateService>(_file.CompanyFile);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The check runs in a unit of work the caller opens and disposes; card 13 is
                // expected to have no template referring to it.
                Assert.True(service.HasReferenceCardId(ds, 12));
                Assert.False(service.HasReferenceCardId(ds, 13));
            }
        }
    }
}
