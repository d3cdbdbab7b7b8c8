using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the TransferMoneyEventTemplate records.
    /// </summary>
    public class TransferMoneyTemplateQuery : Query<ISAPITransferMoneyEventTemplate>
    {
    }
}
