using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the GeneralAccountingEventTemplate records.
    /// </summary>
    public class GeneralAccountingEventTemplateQuery : Query<ISAPIGeneralAccountingEventTemplate>
    {
    }
}
