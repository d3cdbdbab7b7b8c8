/*
 * Calls IValidationService directly, without saving, to check what it returns for a whole Tag, for
 * one property and for a property list, and how it describes its rules by entity type, by
 * interface and in total.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    public class ValidationServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly IValidationService _service;

        public ValidationServiceTests(TestCompanyFile file)
        {
            _service = file.Application.CreateService<IValidationService>(file.CompanyFile);
        }

        [Fact]
        public void Validate_AnEntity_OneProperty_OrAList()
        {
            // A leading space and a 40-character label give one breach each, on Name and on Label.
            var tag = new Tag { Name = " Spaced", Label = new string('x', 40) };

            Assert.Equal(new[] { "Label", "Name" }, _service.Validate(tag).Select(r => r.PropertyName).OrderBy(p => p));
            // Naming Label narrows the result to its ValueTooBig breach.
            Assert.Equal(ValidationCodes.ValueTooBig, _service.Validate(tag, "Label").Single().Code);
            // The service validates the whole object whatever the list names, and returns only breaches.
            Assert.Equal(2, _service.Validate(tag, new[] { "Name" }).Count());
            Assert.Empty(_service.Validate(new Tag { Name = "Fine", Label = "F" }));
        }

        [Fact]
        public void Rules_AreDescribed_ByTypeByInterface_AndAll()
        {
            Assert.Contains(_service.GetValidationRules(typeof(Tag)), d => d.RuleName == "Name_DuplicateTagTest" && d.EntityType == typeof(Tag));
            // Exactly four rules are registered against ITag, and GetAllValidationRules includes
            // the one whose message is Duplicate Tag.
            Assert.Equal(4, _service.GetInterfaceValidationRules(typeof(ITag)).Count());
            Assert.Contains(_service.GetAllValidationRules(), d => d.EntityType == typeof(ITag) && d.Message == "Duplicate Tag");
        }
    }
}
