using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The create-from-template actions of any kind.
    /// </summary>
    public interface ICreateFromTemplateActionService : IBusinessObjectService<ICreateFromTemplateAction>
    {
        int GetTemplateIdById(int id);
    }
}
