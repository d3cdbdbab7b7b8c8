using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.Services.Core;

using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Methods for working with <c>WagesGroupPayrollCategoryService</c> business objects.
    /// </summary>
    [RegisterProfiledType(typeof(IWagesGroupPayrollCategoryService))]	
	[EndpointContract(typeof(IIntWagesGroupPayrollCategoryService))]
    public class WagesGroupPayrollCategoryService :
        PayrollCategoryService<VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesGroupPayrollCategory, ISAPIWagesGroupPayrollCategory>,
        ISAPIWagesGroupPayrollCategoryService
    {
        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <c>WagesGroupPayrollCategoryService</c> class with the specified database.
        /// </summary>
        /// <param name="cf">The company file to load from.</param>
        public WagesGroupPayrollCategoryService(VALNEVIK.Huxley.API.Core.ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion	
        
        #region Public Methods

        /// <summary>
		/// Gets a new WagesGroupPayrollCategory entity with AU qualification.
		/// </summary> 
		/// <returns>The matching <c>IWagesGroupPayrollCategory</c> object instance of the business object.</returns>
		public VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesGroupPayrollCategory GetNewSystemItem()
        {
            // System items come from the repository's own wages-group factory rather than the
            // generic GetNewItem.
            return ((IWagesGroupPayrollCategoryRepository)Repository).GetNewSystemWagesGroupWages();
        }

        /// <summary>
        /// Gets the WagesGroupPayrollCategory record we create for this region when generating the company file.  Use this to set the DefaultGrossWagesPayrollCategoryId on PayrollSettings.
        /// </summary>
        public VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesGroupPayrollCategory GetDefaultGrossWagesGroup()
        {
            // Opened with true and never submitted, so this lookup saves nothing.
            using (VALNEVIK.Huxley.BusinessLayer.Core.IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                var payrollSettingsService = CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.PayrollAU.IPayrollSettingsService>(CompanyFile);
                // Settings are read through the internal service interface because only that one
                // accepts a unit of work.
                var payrollSettings = (payrollSettingsService as VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPIPayrollSettingsService).GetPayrollSettings(uow);
                // Returns null when the company file has no payroll settings yet, so callers must
                // handle a missing default group.
                if (payrollSettings != null)
                {
                    // The default group is whatever category the settings point to; the lookup
                    // runs in the same unit of work as the settings read.
                    var wagesGroup = GetItemById(uow, payrollSettings.DefaultGrossWagesPayrollCategoryId);
                    // The result is returned while the unit of work is still open.
                    return wagesGroup;                    
                }
                return null;
            }
        }
        #endregion
    }
}
