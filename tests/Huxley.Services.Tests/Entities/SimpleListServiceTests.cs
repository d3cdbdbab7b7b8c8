/*
 * Checks that a custom field saved for a given type and index is found by that same pair, and not
 * under another type with the same index.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class SimpleListServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SimpleListServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        [Fact]
        public void CustomField_SavedByTypeAndIndex_IsFoundThatWay()
        {
            var service = Service<ICustomFieldService>();
            // GetNewCustomField fixes the type and index by which the field is looked up later.
            var field = service.GetNewCustomField(CustomFieldType.Card, 2);
            field.Name = "Region";
            service.InsertItem(field);

            Assert.Equal("Region", service.GetCustomFieldByTypeIndex(CustomFieldType.Card, 2).Name);
            Assert.Null(service.GetCustomFieldByTypeIndex(CustomFieldType.Item, 2));
        }
    }
}
