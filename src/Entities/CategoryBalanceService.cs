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
    using Huxley.ServiceModel;

    /// <summary>
    /// BusinessObject service for Category Balance object.
    /// </summary>
    [RegisterProfiledType(typeof(ICategoryBalanceService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    [Huxley.ServiceModel.EndpointContract(typeof(Huxley.API.Services.Entities.IIntCategoryBalanceService))]
    public partial class CategoryBalanceService :
            PeriodicValueService<ICategoryBalance, ISAPICategoryBalance, CategoryBalanceKey>, ISAPICategoryBalanceService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cf">CompanyFile instance.</param>
        public CategoryBalanceService(ICompanyFile cf) : 
            base(cf)
        {           
        }
    }
}
