using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests
{
    public class TagServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TagServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void GetTagByName_FindsTheTagWhateverTheCase()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Tag>().InsertOnSubmit(new Tag { Name = "Wholesale" });
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<ITagService>(_file.CompanyFile);

            Assert.Equal("Wholesale", service.GetTagByName("WHOLESALE").Name);
            Assert.Null(service.GetTagByName("Retail"));
        }
    }
}
