/*
 * Exposes the transfer money prompt as an action service by closing ActionServiceBase over
 * IPromptUserToCreateTransferMoneyFromTemplateAction and its ISAPI counterpart. Both attributes
 * refer to IPromptUserToCreateTransferMoneyFromTemplateActionService, with ProductCode.None and
 * ComplianceRegion.None. With no members declared here, every member of the two implemented
 * service interfaces has to come from the base class.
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
	[RegisterProfiledType(typeof(IPromptUserToCreateTransferMoneyFromTemplateActionService), ProductCode.None, ComplianceRegion.None)]
	[EndpointContract(typeof(IPromptUserToCreateTransferMoneyFromTemplateActionService))]
	public class PromptUserToCreateTransferMoneyFromTemplateActionService : ActionServiceBase<IPromptUserToCreateTransferMoneyFromTemplateAction, ISAPIPromptUserToCreateTransferMoneyFromTemplateAction>, ISAPIPromptUserToCreateTransferMoneyFromTemplateActionService, IPromptUserToCreateTransferMoneyFromTemplateActionService
	{
		/// <summary>
		/// Hands the company file unchanged to the base constructor. That base constructor decides
		/// how cf is kept and checked, since this class has no fields.
		/// </summary>
		public PromptUserToCreateTransferMoneyFromTemplateActionService(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
		{
		}
	}
}
