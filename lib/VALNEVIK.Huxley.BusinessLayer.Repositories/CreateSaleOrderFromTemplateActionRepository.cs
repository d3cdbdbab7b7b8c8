using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateSaleOrderFromTemplateAction actions.
    /// </summary>
    public class CreateSaleOrderFromTemplateActionRepository : RepositoryBase<CreateSaleOrderFromTemplateAction, ISAPICreateSaleOrderFromTemplateAction>
    {
    }
}
