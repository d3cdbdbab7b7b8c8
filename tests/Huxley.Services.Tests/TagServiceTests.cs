using System;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests
{
    public class TagServiceTests
    {
        [Fact]
        public void GetTagByName_FindsTheTagWhateverTheCase()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hux");
            var application = new Application();
            using var companyFile = new CompanyFile(application, new Connection(path), new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false));
            using (var uow = (HuxleyDataContext)companyFile.GetNewUnitOfWork())
            {
                uow.Database.EnsureCreated();
                uow.GetTable<Tag>().InsertOnSubmit(new Tag { Name = "Wholesale" });
                uow.SubmitChanges();
            }

            var service = application.CreateService<ITagService>(companyFile);

            Assert.Equal("Wholesale", service.GetTagByName("WHOLESALE").Name);
            Assert.Null(service.GetTagByName("Retail"));
        }
    }
}
