using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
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

        private void AddMonthlyTransfer(int templateId, DateTime due)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new CreateTransferMoneyEventFromTemplateAction { TemplateId = templateId };
                uow.GetTable<CreateTransferMoneyEventFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                uow.GetTable<PeriodicSchedule>().InsertOnSubmit(new PeriodicSchedule
                {
                    Name = "Transfer " + templateId, Frequency = ScheduleFrequency.Monthly, Recurrence = RepetitionType.RepeatXTimes,
                    RemainingTimes = 3, StartDate = due, NextDueDate = due, Actions = new List<int> { action.Id }
                });
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void ValidateScheduleActions_FailsWhenTheActionsTemplateIsGone()
        {
            int templateId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var template = new TransferMoneyTemplate { Name = "Savings", Amount = 150m };
                uow.GetTable<TransferMoneyTemplate>().InsertOnSubmit(template);
                uow.SubmitChanges();
                templateId = template.Id;
            }
            var service = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile);

            AddMonthlyTransfer(templateId, new DateTime(2026, 1, 15));
            Assert.True(service.ValidateScheduleActions(new DateTime(2026, 1, 20), out IList<IValidationResult> _, 1));

            AddMonthlyTransfer(templateId + 1000, new DateTime(2026, 1, 25));
            Assert.False(service.ValidateScheduleActions(new DateTime(2026, 1, 30), out IList<IValidationResult> _, 1));
        }
    }
}
