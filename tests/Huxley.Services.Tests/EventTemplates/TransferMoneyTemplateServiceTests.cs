/*
 * Checks that a money transfer turned into a template and stored comes back as a new transfer
 * linked to its template. The new transfer must have the same from and to accounts, amount and
 * memo. Only the template is stored; the source transfer stays in memory.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using Xunit;

namespace Huxley.Services.Tests.EventTemplates
{
    public class TransferMoneyTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TransferMoneyTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void EventFromTemplate_CarriesWhatTheTemplateTookFromTheTransfer()
        {
            var service = _file.Application.CreateService<ITransferMoneyTemplateService>(_file.CompanyFile);
            var transfer = new TransferMoneyEvent { FromAccountId = 3, ToAccountId = 4, Amount = 75m, Memo = "Petty cash" };
            var template = service.CreateTemplateFromEvent(transfer);
            template.Name = "Petty cash top-up";
            template = service.InsertItem(template);

            // The template is read back by Id, so the event is made from what was stored.
            var made = service.CreateEventFromTemplate(service.GetItemById(template.Id));

            Assert.Equal(template.Id, made.SourceTemplateId);
            Assert.Equal(3, made.FromAccountId);
            Assert.Equal(4, made.ToAccountId);
            Assert.Equal(75m, made.Amount);
            Assert.Equal("Petty cash", made.Memo);
        }
    }
}
