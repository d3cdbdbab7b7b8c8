/*
 * Serves as the shared base for the company-file services: it holds the company file each service
 * works on and provides an authorization check that subclasses call from their public operations.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    using System.Reflection;

    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Security.Authorisation;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.Services.API;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using API = VALNEVIK.Huxley.API;

    #pragma warning disable 612, 618

    public abstract class Service : ServiceBase, IService
    {
        protected ISAPICompanyFile CompanyFile { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Service"/> class.
        /// </summary>
        protected Service(API.Core.ICompanyFile cf) : base(cf?.Application)
        {
            // The `as` cast leaves CompanyFile null when the argument is null or does not
            // implement ISAPICompanyFile.
            this.CompanyFile = cf as ISAPICompanyFile;
        }

        API.Core.ICompanyFile IService.CompanyFile => this.CompanyFile;

        /// <summary>
        /// The Authorization Manager used by the Model Service
        /// It may be null
        /// </summary>
        public IAuthorizationManager AuthorizationManager { get; set; }

        protected void Authorize()
        {
            // With no manager assigned, the check is skipped and the call goes ahead.
            if (this.AuthorizationManager != null)
            {
                // Frame 1 is the method that called Authorize, so the check is made against that
                // method. Authorize must therefore be called directly from the operation being
                // authorized, not through a helper.
                var callingMethod = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
                this.AuthorizationManager.Authorize(callingMethod);
            }
        }
    }
}
