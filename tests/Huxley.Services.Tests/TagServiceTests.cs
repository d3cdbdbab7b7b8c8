/*
 * Checks through the tag service that a tag saved as "Wholesale" is found by an all-capitals name,
 * and that an unknown name gives null.
 */
using VALNEVIK.Huxley.API.Services.Entities;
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
            var service = _file.Application.CreateService<ITagService>(_file.CompanyFile);
            service.InsertItem(service.GetNewTag("Wholesale"));

            // The name that comes back keeps the casing it was saved with, not the casing of the
            // lookup.
            Assert.Equal("Wholesale", service.GetTagByName("WHOLESALE").Name);
            Assert.Null(service.GetTagByName("Retail"));
        }
    }
}
