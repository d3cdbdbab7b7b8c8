/*
 * Checks that a prompt-to-create-order action, run through a single-event schedule, only records a
 * request. No order is made. The test builds an order template, then stores a prompt action and an
 * overdue schedule holding it straight through the data context. It then runs the schedule service
 * and finds the created entry by the schedule's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.RecurringTransaction
{
    public class ActionServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ActionServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void PerformScheduleActions_RecordsThePromptToCreateAnOrderFromItsTemplate()
        {
            var templates = _file.Application.CreateService<ISaleOrderTemplateService>(_file.CompanyFile);
            var template = templates.GetNewItem();
            template.Name = "Weekly delivery";
            template.CardId = _file.NewCustomer("Weekly Customer", 0m);
            var line = templates.GetNewFreightLine();
            line.AccountId = Huxley.Services.Tests.OrderQuote.OrderTestData.FreightAccount(_file);
            line.Amount.Value = 30m;
            template.Lines.Add(line);
            template = templates.InsertItem(template);

            // The unit of work is cast to the data context to reach its tables, since actions and
            // schedules are stored directly here.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new PromptUserToCreateSaleOrderFromTemplateAction { TemplateId = template.Id };
                uow.GetTable<PromptUserToCreateSaleOrderFromTemplateAction>().InsertOnSubmit(action);
                // The action is submitted first so that it has its Id before the schedule's
                // Actions list refers to it.
                uow.SubmitChanges();
                uow.GetTable<SingleEventSchedule>().InsertOnSubmit(new SingleEventSchedule
                {
                    Name = "Delivery", DueDate = DateTime.Today.AddDays(-1), Actions = new List<int> { action.Id }
                });
                uow.SubmitChanges();
            }

            var schedules = _file.Application.CreateService<ISingleEventScheduleService>(_file.CompanyFile);
            // The entry for this schedule is picked out by its memo, which carries the schedule
            // name "Delivery".
            var created = schedules.PerformScheduleActions(DateTime.Today, null, 1).Single(e => e.Memo == "Delivery");

            // Because the action only prompts, the alert asks for posting and EventId is 0. The
            // amount, 30, is taken from the template's freight line.
            Assert.Equal(AlertType.RequestPosting, created.Alert);
            Assert.Equal(ActionTemplateType.CreateSaleOrder, created.ActionType);
            Assert.Equal(0, created.EventId);
            Assert.Equal(30m, created.Amount.Value);
        }
    }
}
