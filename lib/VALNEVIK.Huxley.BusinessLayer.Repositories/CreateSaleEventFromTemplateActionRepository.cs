using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateSaleEventFromTemplateAction actions.
    /// </summary>
    public class CreateSaleEventFromTemplateActionRepository : RepositoryBase<CreateSaleEventFromTemplateAction, ISAPICreateSaleEventFromTemplateAction>
    {
    }
}
