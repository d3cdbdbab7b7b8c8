namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of GeneralAccountingEventTemplate records.
    /// </summary>
    public interface IGeneralAccountingEventTemplateRepository
    {
    }
}
