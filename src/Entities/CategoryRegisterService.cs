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
    /// BusinessObject service for Category Register object.
    /// </summary>
    [RegisterProfiledType(typeof(ICategoryRegisterService), ProductCode.Valnevik, ComplianceRegion.UnitedStates)]
    [Huxley.ServiceModel.EndpointContract(typeof(Huxley.API.Services.Entities.IIntCategoryRegisterService))]
    public partial class CategoryRegisterService :
            PeriodicValueService<ICategoryRegister, ISAPICategoryRegister, CategoryRegisterKey>, ISAPICategoryRegisterService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cf">CompanyFile instance.</param>
        public CategoryRegisterService(ICompanyFile cf) : 
            base(cf)
        {           
        }
    }
}
