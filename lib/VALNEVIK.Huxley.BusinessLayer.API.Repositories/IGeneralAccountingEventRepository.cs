using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IGeneralAccountingEventRepository : IRepository<ISAPIGeneralAccountingEvent>
    {
        IGeneralAccountingEventLine GetNewLine();
    }
}
