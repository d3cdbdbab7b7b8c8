using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A condition on sale quote templates.
    /// </summary>
    public interface ISaleQuoteTemplateCriterion : IQueryCriterion<ISAPISaleQuoteTemplate>
    {
    }
}
