using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The create-from-template actions of a company file.
    /// </summary>
    public interface ICreateFromTemplateActionRepository : IRepository<ISAPICreateFromTemplateAction>
    {
        int GetTemplateIdById(IDataSession ds, int id);
    }
}
