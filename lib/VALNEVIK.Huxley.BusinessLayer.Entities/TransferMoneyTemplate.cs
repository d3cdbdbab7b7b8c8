using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A transfer money template: the accounts, amount, category and memo that the transfers made from it
    /// start with.
    /// </summary>
    public class TransferMoneyTemplate : EntityBase, ISAPITransferMoneyEventTemplate
    {
        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? FromAccountId { get; set; }

        public int? ToAccountId { get; set; }

        public decimal Amount { get; set; }

        public int? CategoryId { get; set; }

        public string Memo { get; set; }

        public ISAPITransferMoneyEventTemplate Clone()
        {
            return CloneAs<ISAPITransferMoneyEventTemplate>();
        }
    }
}
