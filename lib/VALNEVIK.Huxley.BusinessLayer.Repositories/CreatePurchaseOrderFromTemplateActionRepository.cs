using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreatePurchaseOrderFromTemplateAction actions.
    /// </summary>
    public class CreatePurchaseOrderFromTemplateActionRepository : RepositoryBase<CreatePurchaseOrderFromTemplateAction, ISAPICreatePurchaseOrderFromTemplateAction>
    {
    }
}
