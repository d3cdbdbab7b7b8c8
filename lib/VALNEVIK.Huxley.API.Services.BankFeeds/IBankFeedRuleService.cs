using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    /// <summary>
    /// The rules that allocate bank feed transactions, kept by the online bank feed service.
    /// </summary>
    public interface IBankFeedRuleService : IService
    {
        bool HasReferencedToJob(int jobId);

        void RemoveJobReferenced(int jobId);

        bool HasReferencedToCategory(int categoryId);

        void RemoveCategoryReferenced(int categoryId);

        IBankFeedRule GetItemByName(string name);
    }
}
