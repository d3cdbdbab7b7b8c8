namespace VALNEVIK.Huxley.Services.Entities
{
    using Huxley.BusinessLayer.Framework.Core;
    using Huxley.API.Configuration;
    using Huxley.API.Core;
    using Huxley.API.Entities;
    using Huxley.API.Services.Entities;
    using Huxley.Services;
    using Huxley.Services.API.Entities;
    using Huxley.Services.API.EntityServices;
    using Huxley.Services.Core;

    /// <summary>
    /// BusinessObject service for Category Cache object.
    /// </summary>
    [RegisterProfiledType(typeof(ICategoryCacheService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    [Huxley.ServiceModel.EndpointContract(typeof(Huxley.API.Services.Entities.IIntCategoryCacheService))]
    public partial class CategoryCacheService :
            PeriodicValueService<ICategoryCache, ISAPICategoryCache, CategoryCacheKey>, ISAPICategoryCacheService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cf">CompanyFile instance.</param>
        public CategoryCacheService(ICompanyFile cf) : 
            base(cf)
        {           
        }
    }
}
