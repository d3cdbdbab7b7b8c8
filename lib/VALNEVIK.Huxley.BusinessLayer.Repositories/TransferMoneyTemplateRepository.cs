/*
 * Builds and updates transfer-money templates from transfer events. GetNewItem makes an empty
 * template and fills it through CopyEventToTemplate, so both paths copy the same five fields. The
 * IDataSession overload of Update passes the session on to the unit-of-work Update by casting.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The transfer money templates of a company file.
    /// </summary>
    public class TransferMoneyTemplateRepository : RepositoryBase<TransferMoneyTemplate, ISAPITransferMoneyEventTemplate>, ITransferMoneyTemplateRepository
    {
        /// <summary>
        /// A new template holding the transfer's accounts, amount, category and memo, not saved yet.
        /// </summary>
        public ITransferMoneyEventTemplate GetNewItem(ISAPITransferMoneyEvent transferMoneyEvent)
        {
            var template = new TransferMoneyTemplate();
            CopyEventToTemplate(transferMoneyEvent, template);
            return template;
        }

        /// <summary>
        /// Overwrites only the template's five transfer fields in place and leaves the rest, such
        /// as its Id, as they were; writing the change back takes a separate Update.
        /// </summary>
        public void CopyEventToTemplate(ISAPITransferMoneyEvent transferMoneyEvent, ISAPITransferMoneyEventTemplate template)
        {
            template.FromAccountId = transferMoneyEvent.FromAccountId;
            template.ToAccountId = transferMoneyEvent.ToAccountId;
            template.Amount = transferMoneyEvent.Amount;
            template.CategoryId = transferMoneyEvent.CategoryId;
            template.Memo = transferMoneyEvent.Memo;
        }

        public void Update(VALNEVIK.Huxley.API.Core.IDataSession ds, ISAPITransferMoneyEventTemplate template)
        {
            // The cast requires the data session to also be an IUnitOfWork; any other session
            // throws InvalidCastException here.
            Update((VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork)ds, template);
        }
    }
}
