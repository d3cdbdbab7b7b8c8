using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The actions of every kind.
    /// </summary>
    public class ActionRepository : RepositoryBase<Action, ISAPIAction>
    {
    }
}
