using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The transfer money templates of a company file: templates made from transfers, and a transfer's
    /// details copied back to its template.
    /// </summary>
    public interface ITransferMoneyTemplateRepository : IRepository<ISAPITransferMoneyEventTemplate>
    {
        ITransferMoneyEventTemplate GetNewItem(ISAPITransferMoneyEvent transferMoneyEvent);

        void CopyEventToTemplate(ISAPITransferMoneyEvent transferMoneyEvent, ISAPITransferMoneyEventTemplate template);

        void Update(VALNEVIK.Huxley.API.Core.IDataSession ds, ISAPITransferMoneyEventTemplate template);
    }
}
