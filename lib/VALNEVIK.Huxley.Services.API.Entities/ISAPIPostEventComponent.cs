using VALNEVIK.Huxley.API.Entities;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A tax transaction component of the kind PostEventComponent holds.
    /// </summary>
    public interface ISAPIPostEventComponent : ISAPITaxTransactionComponent, IPostEventComponent
    {
    }
}
