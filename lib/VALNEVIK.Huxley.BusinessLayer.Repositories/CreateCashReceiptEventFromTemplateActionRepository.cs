using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateCashReceiptEventFromTemplateAction actions.
    /// </summary>
    public class CreateCashReceiptEventFromTemplateActionRepository : RepositoryBase<CreateCashReceiptEventFromTemplateAction, ISAPICreateCashReceiptEventFromTemplateAction>
    {
    }
}
