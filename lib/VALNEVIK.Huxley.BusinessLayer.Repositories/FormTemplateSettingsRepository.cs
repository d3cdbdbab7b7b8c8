using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The form templates of a company file.
    /// </summary>
    public class FormTemplateSettingsRepository : RepositoryBase<FormTemplateSettings, ISAPIFormTemplateSettings>
    {
    }
}
