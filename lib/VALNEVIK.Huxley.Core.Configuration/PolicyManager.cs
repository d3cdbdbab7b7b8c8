using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Core.Configuration
{
    /// <summary>
    /// The business-rule values policy of a product profile.
    /// </summary>
    public class PolicyManager
    {
        public IBRVPolicy GetBRVPolicy(IProductProfile productProfile)
        {
            return new BRVPolicy();
        }
    }
}
