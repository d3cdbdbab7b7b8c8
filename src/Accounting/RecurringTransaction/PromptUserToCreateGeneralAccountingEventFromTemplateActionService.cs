/*
 * Turns the general accounting event prompt into an action service by closing ActionServiceBase
 * over IPromptUserToCreateGeneralAccountingEventFromTemplateAction and its ISAPI counterpart,
 * adding nothing else. The registration and endpoint attributes both point at
 * IPromptUserToCreateGeneralAccountingEventFromTemplateActionService, using ProductCode.None and
 * ComplianceRegion.None. Every member of the two implemented service interfaces must come from the
 * base class, since none is declared here.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Persistence;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
	/// <summary>
	/// A wrapper around ActionServiceBase replicating the (EntityName)Service naming convention.
	/// </summary>
	[RegisterProfiledType(typeof(IPromptUserToCreateGeneralAccountingEventFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateGeneralAccountingEventFromTemplateActionService))]
	public class PromptUserToCreateGeneralAccountingEventFromTemplateActionService : ActionServiceBase<IPromptUserToCreateGeneralAccountingEventFromTemplateAction, ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction>, ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateActionService, IPromptUserToCreateGeneralAccountingEventFromTemplateActionService
	{
		/// <summary>
		/// Hands the company file unchanged to ActionServiceBase. No field is set here, so any
		/// later change that needs per-instance state would have to add it alongside this call.
		/// </summary>
		public PromptUserToCreateGeneralAccountingEventFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
