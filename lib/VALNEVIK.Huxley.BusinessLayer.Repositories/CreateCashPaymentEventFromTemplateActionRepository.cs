using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateCashPaymentEventFromTemplateAction actions.
    /// </summary>
    public class CreateCashPaymentEventFromTemplateActionRepository : RepositoryBase<CreateCashPaymentEventFromTemplateAction, ISAPICreateCashPaymentEventFromTemplateAction>
    {
    }
}
