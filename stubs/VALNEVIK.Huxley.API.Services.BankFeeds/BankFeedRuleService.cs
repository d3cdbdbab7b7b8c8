// Stand-in for the online bank feed service's allocation rules, which cannot be reached: the rules live there, not in
// the company file, so no rule is known here to refer to a job or a category and there is none to change.
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    /// <summary>
    /// The bank feed rules as seen without the online bank feed service: none.
    /// </summary>
    [RegisterProfiledType(typeof(IBankFeedRuleService), ProductCode.All, ComplianceRegion.All)]
    public class BankFeedRuleService : IBankFeedRuleService
    {
        public BankFeedRuleService(ICompanyFile companyFile)
        {
            CompanyFile = companyFile;
        }

        public ICompanyFile CompanyFile { get; }

        public IApplication Application
        {
            get { return CompanyFile.Application; }
        }

        public bool HasReferencedToJob(int jobId)
        {
            return false;
        }

        public void RemoveJobReferenced(int jobId)
        {
        }

        public bool HasReferencedToCategory(int categoryId)
        {
            return false;
        }

        public void RemoveCategoryReferenced(int categoryId)
        {
        }

        public IBankFeedRule GetItemByName(string name)
        {
            return null;
        }
    }
}
