/*
 * Exercises the tag service's save and delete rules: names must be unique and must not start with
 * a space, labels have a length limit, and a tag flagged as system cannot be deleted. The system
 * tag is written straight through the data context with IsSystem set, and the delete goes through
 * IDeletingService.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    public class TagValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TagValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ITagService Service => _file.Application.CreateService<ITagService>(_file.CompanyFile);

        [Fact]
        public void SavingATag_RefusesADuplicateOrSpacedName_AndSavesAGoodOne()
        {
            var saved = Service.InsertItem(new Tag { Name = "Export", Label = "EX" });
            Assert.NotNull(Service.GetTagByName("Export"));

            // A second tag named Export collides with the one just saved.
            var duplicate = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(new Tag { Name = "Export" }));
            Assert.Contains(duplicate.Results, r => r.Code == ValidationCodes.TagAlreadyExists);

            // A leading space yields exactly one result, on Name.
            var spaced = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(new Tag { Name = " Import" }));
            Assert.Equal("Name", spaced.Results.Single().PropertyName);

            // A 32-character label is refused; the test does not check which code.
            var longLabel = new Tag { Name = "Local", Label = new string('L', 32) };
            Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(longLabel));

            // Updating the first tag's label to EXP passes, and the new value reads back.
            var tag = (Tag)Service.GetItemById(saved.Id);
            tag.Label = "EXP";
            Service.UpdateItem(tag);
            Assert.Equal("EXP", Service.GetItemById(saved.Id).Label);
        }

        [Fact]
        public void DeletingASystemTag_IsRefused()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Tag>().InsertOnSubmit(new Tag { Name = "System", IsSystem = true });
                uow.SubmitChanges();
            }
            var system = Service.GetTagByName("System");

            // The service is cast to IDeletingService to reach DeleteItem; the refusal carries a
            // single AttemptingToDeleteSystemTag result, and the tag stays in place.
            var refused = Assert.Throws<HuxleyValidationException>(() => ((VALNEVIK.Huxley.API.Services.Core.IDeletingService)Service).DeleteItem(system.Id));

            Assert.Equal(ValidationCodes.AttemptingToDeleteSystemTag, refused.Results.Single().Code);
            Assert.NotNull(Service.GetTagByName("System"));
        }
    }
}
