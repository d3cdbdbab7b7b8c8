/*
 * Looks up form template settings by template name, or the one flagged as the default. Each lookup
 * opens its own unit of work, reads every template and returns the first match, or null when
 * nothing matches.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.API.Services.Forms;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Forms
{
    /// <summary>
    /// The templates that forms are laid out with: found by name, and the default one.
    /// </summary>
    [RegisterProfiledType(typeof(IFormTemplateSettingsService))]
    public class FormTemplateSettingsService : BusinessObjectService<IFormTemplateSettings, ISAPIFormTemplateSettings>, IFormTemplateSettingsService
    {
        public FormTemplateSettingsService(ICompanyFile cf)
            : base(cf)
        {
        }

        public IFormTemplateSettings GetTemplateSettingsByName(string templateName)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // FirstOrDefault finishes inside the using block, so the read is complete before
                // the unit of work is disposed. The name match is exact and case-sensitive, and
                // with duplicate names the first one returned wins.
                return Repository.GetAllItemsE(uow).FirstOrDefault(t => t.TemplateName == templateName);
            }
        }

        public IFormTemplateSettings GetDefaultTemplateSettings()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // If several templates are marked default, the first in repository order wins.
                return Repository.GetAllItemsE(uow).FirstOrDefault(t => t.IsDefault);
            }
        }
    }
}
