/*
 * Checks that the form template settings service saves a default template and reports it as the
 * default. It also checks that the service refuses a second template under a name already taken.
 * The local NewTemplate builds each candidate from GetNewItem with the same theme, business
 * details and style, so the two "Standard" templates differ only in IsDefault. A third,
 * non-default template under a new name is then accepted.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Forms;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class FormTemplateSettingsServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public FormTemplateSettingsServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InsertItem_SavesTheDefaultTemplate_AndRefusesAnotherOfTheSameName()
        {
            var service = _file.Service<IFormTemplateSettingsService>();
            ISAPIFormTemplateSettings NewTemplate(string name, bool isDefault)
            {
                var template = (ISAPIFormTemplateSettings)service.GetNewItem();
                template.TemplateName = name;
                template.Theme = "Neo";
                template.BusinessDetailsOptions = "BusinessName,Email";
                template.IsDefault = isDefault;
                template.IsEditable = true;
                template.HeaderBusinessDetailsStyle = HeaderBusinessDetailsStyle.Standard;
                return template;
            }

            service.InsertItem(NewTemplate("Standard", true));

            Assert.Equal("Standard", service.GetDefaultTemplateSettings().TemplateName);
            // The duplicate name is refused with a HuxleyValidationException whose results carry
            // the duplicate-name code at error severity.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(NewTemplate("Standard", false)));
            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.FormSettings_DuplicateTemplateName && r.Severity == Severity.Error);
            // A non-default template under a fresh name is accepted and gets a positive Id, so the
            // refusal above turned on the name.
            Assert.True(service.InsertItem(NewTemplate("Letterhead", false)).Id > 0);
        }
    }
}
