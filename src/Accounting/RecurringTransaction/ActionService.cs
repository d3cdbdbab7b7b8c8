namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

    /// <summary>
    /// Provides the implementation methods for IActionService.
    /// </summary>
    [RegisterProfiledType(typeof(IActionService), ProductCode.WebPaySubscription, ComplianceRegion.UnitedStates)]
    [EndpointContract(typeof(IActionService))]
    public class ActionService : ActionServiceBase<IAction, ISAPIAction>, ISAPIActionService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionService"/> class.
        /// </summary>
        /// <param name="cf">
        /// The company file.
        /// </param>
        public ActionService(ICompanyFile cf)
            : base(cf)
        {
        }
    }
}
