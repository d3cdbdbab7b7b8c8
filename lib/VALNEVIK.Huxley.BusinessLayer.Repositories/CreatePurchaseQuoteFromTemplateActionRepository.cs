using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreatePurchaseQuoteFromTemplateAction actions.
    /// </summary>
    public class CreatePurchaseQuoteFromTemplateActionRepository : RepositoryBase<CreatePurchaseQuoteFromTemplateAction, ISAPICreatePurchaseQuoteFromTemplateAction>
    {
    }
}
