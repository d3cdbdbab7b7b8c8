/*
 * Tests schedule actions that create transactions from templates. Validation must fail once a
 * schedule points at a template that is not there. Running a single-event schedule with a
 * create-order action must make a real sale order from the template, with the action's custom
 * number and the run date. Templates, actions and schedules are written straight into the data
 * context, each action submitted before the schedule that lists its Id.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Huxley.Services.Tests.PayrollAU;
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

        /// <summary>
        /// Stores a create-transfer action for the given template id, and a monthly schedule for it
        /// that repeats three times from the due date.
        /// </summary>
        private void AddMonthlyTransfer(int templateId, DateTime due)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new CreateTransferMoneyEventFromTemplateAction { TemplateId = templateId };
                uow.GetTable<CreateTransferMoneyEventFromTemplateAction>().InsertOnSubmit(action);
                // Submitting here gives the action its Id, which the schedule's Actions list
                // needs.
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
            // The transfer template is inserted directly, and its generated Id is kept for the
            // schedules below.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var template = new TransferMoneyTemplate
                {
                    Name = "Savings", Amount = 150m,
                    FromAccountId = _file.Account("Transfer Cheque Account", AccountType.Asset, SubAccountType.Bank),
                    ToAccountId = _file.Account("Transfer Savings Account", AccountType.Asset, SubAccountType.Bank)
                };
                uow.GetTable<TransferMoneyTemplate>().InsertOnSubmit(template);
                uow.SubmitChanges();
                templateId = template.Id;
            }
            var service = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile);

            AddMonthlyTransfer(templateId, new DateTime(2026, 1, 15));
            // The results list is discarded. With only the valid template due by 20 January,
            // validation passes.
            Assert.True(service.ValidateScheduleActions(new DateTime(2026, 1, 20), out IList<IValidationResult> _, 1));

            // Adding 1000 to the id points the action at a template assumed not to exist. By 30
            // January this schedule is due as well, and validation fails.
            AddMonthlyTransfer(templateId + 1000, new DateTime(2026, 1, 25));
            Assert.False(service.ValidateScheduleActions(new DateTime(2026, 1, 30), out IList<IValidationResult> _, 1));
        }
    
        [Fact]
        public void PerformScheduleActions_CreatesTheOrderFromItsTemplate()
        {
            var templates = _file.Application.CreateService<ISaleOrderTemplateService>(_file.CompanyFile);
            var template = templates.GetNewItem();
            template.Name = "Standing order";
            template.CardId = _file.NewCustomer("Standing Customer", 0m);
            var line = templates.GetNewItemLine();
            line.Description = "Coffee beans";
            line.AccountId = Huxley.Services.Tests.OrderQuote.OrderTestData.IncomeAccount(_file);
            line.Amount.Value = 64m;
            template.Lines.Add(line);
            template = templates.InsertItem(template);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // UseCustomNumber makes the order take "SO0500" as its number.
                var action = new CreateSaleOrderFromTemplateAction { TemplateId = template.Id, UseCustomNumber = true, CustomNumber = "SO0500" };
                uow.GetTable<CreateSaleOrderFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                uow.GetTable<SingleEventSchedule>().InsertOnSubmit(new SingleEventSchedule
                {
                    Name = "Standing order", DueDate = DateTime.Today, Actions = new List<int> { action.Id }
                });
                uow.SubmitChanges();
            }

            // The schedule is run for 4 May 2026, and the order takes that run date as its date.
            var created = _file.Application.CreateService<ISingleEventScheduleService>(_file.CompanyFile)
                .PerformScheduleActions(new DateTime(2026, 5, 4), null, 1).Single(e => e.Memo == "Standing order");

            // Unlike a prompt action, the alert shows the order was posted. EventId is the new
            // order's id, which is used to read the order back.
            Assert.Equal(AlertType.RequestPosted, created.Alert);
            Assert.Equal(ActionTemplateType.CreateSaleOrder, created.ActionType);
            var order = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile).GetItemById(created.EventId);
            Assert.Equal("SO0500", order.EventId);
            Assert.Equal(new DateTime(2026, 5, 4), order.DateOccurred);
            Assert.Equal("Coffee beans", ((IOrderVoucherLineBase)order.Lines.Single()).Description);
        }
    }
}
