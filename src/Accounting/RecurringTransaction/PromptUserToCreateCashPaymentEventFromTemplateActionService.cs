/*
 * Registers and exposes the service that handles prompting the user to create a cash payment from
 * a template. All action handling is inherited from ActionServiceBase, typed by the two action
 * interfaces.
 */
using VALNEVIK.Huxley.API.Core;
using System.ServiceModel;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Registers the service for the global product and region and exposes it as an endpoint under
    /// its contract.
    /// </summary>
    [RegisterProfiledType(typeof(IPromptUserToCreateCashPaymentEventFromTemplateActionService), ProductCode.Global, ComplianceRegion.Global)]
    [EndpointContract(typeof(IPromptUserToCreateCashPaymentEventFromTemplateActionService))]
    public class PromptUserToCreateCashPaymentEventFromTemplateActionService : ActionServiceBase<IPromptUserToCreateCashPaymentEventFromTemplateAction, ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction>, ISAPIPromptUserToCreateCashPaymentEventFromTemplateActionService
    {
        /// <summary>
        /// The company file is only passed on to the base class, and no members are added or
        /// overridden here.
        /// </summary>
        public PromptUserToCreateCashPaymentEventFromTemplateActionService(ICompanyFile cf) : base(cf)
        { }
    }
}
