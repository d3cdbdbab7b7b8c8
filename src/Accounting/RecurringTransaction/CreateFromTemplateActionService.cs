/*
 * Looks up which template a create-from-template action uses, given the action's id, by querying
 * the shared Repository through a short-lived summary data session.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(ICreateFromTemplateActionService), ProductCode.Huxley, ComplianceRegion.NotApplicable)]
    [EndpointContract(typeof(ICreateFromTemplateActionService))]
    public class CreateFromTemplateActionService : ActionServiceBase<ICreateFromTemplateAction, API.ISAPICreateFromTemplateAction>, 
        ISAPICreateFromTemplateActionService
    {
        #region Constructor

        public CreateFromTemplateActionService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        #region Public Methods

        public int GetTemplateIdById(int id)
        {
            // The session is opened with queryDatabase: true, and the using block disposes it
            // after the id has been read.
            using (var ds = this.CompanyFile.GetSummaryDataSession(queryDatabase: true))
            {
                // The cast throws InvalidCastException if Repository is not an
                // ICreateFromTemplateActionRepository; the result for an unknown id is whatever
                // that repository returns.
                return ((ICreateFromTemplateActionRepository)this.Repository).GetTemplateIdById(ds, id);
            }
        }

        #endregion
    }
}
