using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreatePurchaseEventFromTemplateAction actions.
    /// </summary>
    public class CreatePurchaseEventFromTemplateActionRepository : RepositoryBase<CreatePurchaseEventFromTemplateAction, ISAPICreatePurchaseEventFromTemplateAction>
    {
    }
}
