/*
 * Checks that a sale quote survives a round trip through a quote template. A quote built in memory
 * is turned into a template, which is named and saved, and a new quote is made from the template
 * as read back by id. The card, the one line's description and the amount must all come through
 * unchanged.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class SaleQuoteTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleQuoteTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void AQuoteMadeFromATemplateMadeFromAQuote_HasItsCardAndLines()
        {
            var quotes = _file.Application.CreateService<ISaleQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = 5;
            var line = quotes.GetNewLine();
            line.Description = "Garden design";
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 180m;
            quote.Lines.Add(line);

            var templates = _file.Application.CreateService<ISaleQuoteTemplateService>(_file.CompanyFile);
            var template = templates.CreateTemplateFromEvent(quote);
            template.Name = "Design quote";
            template = templates.InsertItem(template);
            // Reading the template back by its id makes the new quote come from stored data rather
            // than from the object still in memory.
            var made = templates.CreateEventFromTemplate(templates.GetItemById(template.Id));

            Assert.Equal(5, made.CardId);
            Assert.Equal("Garden design", ((IOrderVoucherLineBase)made.Lines.Single()).Description);
            Assert.Equal(180m, made.Amount.Value);
        }
    }
}
