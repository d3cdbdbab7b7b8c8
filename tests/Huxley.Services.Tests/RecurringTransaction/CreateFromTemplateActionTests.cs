using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.RecurringTransaction
{
    public class CreateFromTemplateActionTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CreateFromTemplateActionTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void PerformScheduleActions_CreatesTheTransferFromItsTemplate()
        {
            int templateId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var from = new Account { AccountName = "Cheque Account", AccountNumber = 11110, Identifier = "1-1110" };
                var to = new Account { AccountName = "Savings Account", AccountNumber = 11120, Identifier = "1-1120" };
                uow.GetTable<Account>().InsertAllOnSubmit(new[] { from, to });
                var template = new TransferMoneyTemplate { Name = "Savings", FromAccountId = 0, Amount = 150m, Memo = "Monthly savings" };
                uow.SubmitChanges();
                template.FromAccountId = from.Id;
                template.ToAccountId = to.Id;
                uow.GetTable<TransferMoneyTemplate>().InsertOnSubmit(template);
                uow.SubmitChanges();
                templateId = template.Id;
                var action = new CreateTransferMoneyEventFromTemplateAction { TemplateId = templateId, UseCustomNumber = true, CustomNumber = "TR0042" };
                uow.GetTable<CreateTransferMoneyEventFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                uow.GetTable<SingleEventSchedule>().InsertOnSubmit(new SingleEventSchedule
                {
                    Name = "Savings", DueDate = DateTime.Today, Actions = new List<int> { action.Id }
                });
                uow.SubmitChanges();
            }

            var created = _file.Application.CreateService<ISingleEventScheduleService>(_file.CompanyFile)
                .PerformScheduleActions(new DateTime(2026, 4, 1), null, 1).Single(e => e.Memo == "Savings");

            Assert.Equal(AlertType.RequestPosted, created.Alert);
            Assert.Equal(150m, created.Amount.Value);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var transfer = uow.GetTable<TransferMoneyEvent>().Single(t => t.RecordID == created.EventId);
                Assert.Equal(templateId, transfer.SourceTemplateId);
                Assert.Equal(new DateTime(2026, 4, 1), transfer.DateOccurred);
                Assert.Equal("Monthly savings", transfer.Memo);
                Assert.Equal("TR0042", transfer.EventId);
            }
        }
    }
}
