using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class SaleQuoteTemplateAccountIdCriterion : PropertyCriterion, ISaleQuoteTemplateCriterion
    {
        public SaleQuoteTemplateAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }

        bool IQueryCriterion<ISAPISaleQuoteTemplate>.IsMatch(IDataSession ds, ISAPISaleQuoteTemplate item)
        {
            return IsMatch(ds, item);
        }
    }
}
