/*
 * Tests of the sale order template service. A helper saves a template built from an unsaved order
 * for card 7 that has one 100 item line tied to a job. The tests check that reading the template
 * back keeps its name, card and line, and that removing the job clears it from the template's
 * lines.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class SaleOrderTemplateServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleOrderTemplateServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Saves a job under the given identifier and returns its id; each test passes its own
        /// identifier because the company file is shared.
        /// </summary>
        private int NewJob(string identifier)
        {
            var jobs = _file.Application.CreateService<IJobService>(_file.CompanyFile);
            var job = jobs.GetNewItem();
            job.Identifier = identifier;
            job.Name = "Job " + identifier;
            return jobs.InsertItem(job).Id;
        }

        /// <summary>
        /// The order is never saved; CreateTemplateFromEvent copies its card and its line of 2
        /// units at 50 with the job, and the template is stored under the given name.
        /// </summary>
        private ISaleOrderTemplate SaveTemplateFromOrder(string name, int jobId)
        {
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.CardId = 7;
            var line = orders.GetNewItemLine();
            line.Description = "Monthly service";
            line.UnitCount = 2;
            line.UnitAmount.Value = 50m;
            line.Amount.Value = 100m;
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Income).Id;
            line.JobId = jobId;
            order.Lines.Add(line);

            var templates = _file.Application.CreateService<ISaleOrderTemplateService>(_file.CompanyFile);
            var template = templates.CreateTemplateFromEvent(order);
            template.Name = name;
            return templates.InsertItem(template);
        }

        [Fact]
        public void CreateTemplateFromEvent_KeepsTheOrdersCardAndLines()
        {
            var saved = SaveTemplateFromOrder("Service", NewJob("TPL-SVC"));

            var read = _file.Application.CreateService<ISaleOrderTemplateService>(_file.CompanyFile).GetItemById(saved.Id);

            Assert.Equal("Service", read.Name);
            Assert.Equal(7, read.CardId);
            // Assert.Single requires exactly one line, which must come back as an item line
            // template.
            var line = Assert.IsAssignableFrom<ISaleOrderItemLineTemplate>(Assert.Single(read.Lines));
            Assert.Equal("Monthly service", line.Description);
            Assert.Equal(100m, read.Amount.Value);
        }

        [Fact]
        public void RemoveJobReferencedByEvents_ClearsTheJobOnTheTemplatesLines()
        {
            var jobId = NewJob("TPL-JOB");
            var saved = SaveTemplateFromOrder("Job work", jobId);
            var service = _file.Application.CreateService<ISAPISaleOrderTemplateService>(_file.CompanyFile);

            using (var ds = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The job must be referenced before removal; RemoveJobReferencedByEvents changes
                // the caller's unit of work, and SubmitChanges stores the change.
                Assert.True(service.HasReferenceJobId(ds, jobId));
                service.RemoveJobReferencedByEvents(ds, jobId);
                ds.SubmitChanges();
            }

            // A fresh unit of work reads the stored state rather than what the first one still
            // holds.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.False(service.HasReferenceJobId(ds, jobId));
                // The item line template is read through ISaleOrderFinancialLineTemplate for its
                // JobId, which must now be null.
                var line = (ISaleOrderFinancialLineTemplate)service.GetItemById(ds, saved.Id).Lines.Single();
                Assert.Null(line.JobId);
            }
        }
    }
}
