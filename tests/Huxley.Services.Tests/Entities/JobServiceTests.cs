using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class JobServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public JobServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IJobService Service
        {
            get { return _file.Application.CreateService<IJobService>(_file.CompanyFile); }
        }

        [Fact]
        public void NewJob_IsSaved_AndFoundByItsNumber()
        {
            var job = Service.GetNewItem();
            job.Identifier = "J100";
            job.Name = "Fit-out";
            Service.InsertItem(job);

            var saved = Service.GetJobByIdentifier("J100");

            Assert.Equal("Fit-out", saved.Name);
            Assert.Contains(Service.GetDetailJobs(), j => j.Identifier == "J100");
        }

        [Fact]
        public void ChildJob_IsListedUnderItsHeader_AndGetsACache()
        {
            var header = Service.GetNewItem();
            header.Identifier = "H1";
            header.Name = "Building";
            header.IsHeader = true;
            header = Service.InsertItem(header);

            var child = Service.GetNewItem();
            child.Identifier = "H1-1";
            child.Name = "Foundations";
            child.ParentJobId = header.Id;
            child = Service.InsertItem(child);

            Assert.Equal(new[] { "H1-1" }, Service.GetDetailJobs(header).Select(j => j.Identifier));
            Assert.Contains(child.Id, Service.GetItemById(header.Id).Children);
            var caches = _file.Application.CreateService<IJobCacheService>(_file.CompanyFile).GetAllItems();
            Assert.Contains(caches, c => ((JobCache)c).JobId == child.Id);
        }
    }
}
