/*
 * Checks that a purchase order template saved from an unsaved order keeps the order's card, so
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
    public class PurchaseOrderTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseOrderTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void HasReferenceCardId_FindsTheTemplateMadeFromTheSuppliersOrder()
        {
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            // Card 12 is set as a bare id and the order itself is never saved; only the template
            // built from it is stored.
            order.CardId = 12;
            var line = orders.GetNewItemLine();
            line.Description = "Paper";
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            line.Amount.Value = 80m;
            order.Lines.Add(line);
            var templates = _file.Application.CreateService<IPurchaseOrderTemplateService>(_file.CompanyFile);
            var template = templates.CreateTemplateFromEvent(order);
            template.Name = "Stationery";
            templates.InsertItem(template);

            var service = _file.Application.CreateService<ISAPIPurchaseOrderTemplateService>(_file.CompanyFile);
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
