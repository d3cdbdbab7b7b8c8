using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateSaleQuoteFromTemplateAction actions.
    /// </summary>
    public class CreateSaleQuoteFromTemplateActionRepository : RepositoryBase<CreateSaleQuoteFromTemplateAction, ISAPICreateSaleQuoteFromTemplateAction>
    {
    }
}
