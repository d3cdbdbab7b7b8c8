using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateGeneralAccountingEventFromTemplateAction actions.
    /// </summary>
    public class CreateGeneralAccountingEventFromTemplateActionRepository : RepositoryBase<CreateGeneralAccountingEventFromTemplateAction, ISAPICreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
