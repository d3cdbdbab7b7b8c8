/*
 * Keeps activity slips' running totals in step with their slip transactions. After a transaction
 * is inserted or updated, each new line adds to its linked slip. Before a transaction is deleted,
 * each line's values are subtracted. The slips are fetched in one call by the ids on the lines,
 * through a slip service created once and reused. New transactions and lines come from the
 * repository after an Authorize call.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.TimeBilling
{
	[EndpointContract(typeof (IIntActivitySlipTransactionService))]
    [RegisterProfiledType(typeof(IActivitySlipTransactionService), ProductCode.None, ComplianceRegion.None)]
	public class ActivitySlipTransactionService : BusinessObjectService<IActivitySlipTransaction, ISAPIActivitySlipTransaction>, ISAPIActivitySlipTransactionService, IIntActivitySlipTransactionService, IActivitySlipTransactionService
	{
        /// <summary>
        /// Stays null until GetActivitySlipService first runs, then holds one slip service for this
        /// instance.
        /// </summary>
        private ISAPIActivitySlipService _activitySlipService;

        public ActivitySlipTransactionService(ICompanyFile cf) : base(cf)
		{
		}

        protected override void OnUpdateItem(IDataSession ds, IActivitySlipTransaction item)
        {
            base.OnUpdateItem(ds, item);
            // Runs after the base update and passes the same data session, so slip changes go
            // through the same session as the transaction.
            UpdateActivitySlipInformation(ds, item);
        }

        protected override void OnInsertItem(IDataSession ds, IActivitySlipTransaction item)
        {
            base.OnInsertItem(ds, item);
            UpdateActivitySlipInformation(ds, item);            
        }

        protected override void OnBeforeItemDelete(IDataSession ds, IActivitySlipTransaction itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);
            // Reverses the slip totals in the pre-delete hook, while item.Lines is still read from
            // the item being deleted.
            DeleteActivitySlipInformation(ds, itemToDelete);
        }

		public IActivitySlipTransaction GetNewItem(IEnumerable<IActivitySlipTransactionLine> lines)
        {
            Authorize();
            return Repository.GetNewItem();
        }

        public IActivitySlipTransactionLine GetNewLine(int activitySlipId, decimal amount, decimal units)
        {
            Authorize();
            return ActivitySlipTransactionRepository.GetNewLine(activitySlipId, amount, units);
        }

        private IActivitySlipTransactionRepository ActivitySlipTransactionRepository
        {
            get
            {
                // A hard cast, so a repository of any other type throws InvalidCastException here.
                return (IActivitySlipTransactionRepository)Repository;
            }
        }

        private ISAPIActivitySlipService GetActivitySlipService()
        {
            // The ??= pattern creates the service on the first call and returns the cached one
            // afterwards.
            return _activitySlipService ??
                   (_activitySlipService =
                    CompanyFile.Application.CreateService<ISAPIActivitySlipService>(this.CompanyFile));
        }

        private IEnumerable<IActivitySlip> GetAllActivitySlips(IDataSession ds, IActivitySlipTransaction item)
        {
            var activitySlipService = GetActivitySlipService();
            // Cast throws if a line is not an ISAPIActivitySlipTransactionLine, and repeated slip
            // ids are passed on unchanged.
            var slipActivityIds =
                item.Lines.Cast<ISAPIActivitySlipTransactionLine>()
                    .Select(activitySlipTransactionLine => activitySlipTransactionLine.ActivitySlipId)
                    .ToList();
            return activitySlipService.GetActivitySlipsBySlipIds(ds, slipActivityIds);
        }

        private void UpdateActivitySlipInformation(IDataSession ds, IActivitySlipTransaction item)
        {
            // Materialised once, so every line for the same slip edits the same object and totals
            // build up across lines.
            var slips = GetAllActivitySlips(ds, item).ToList();
            var activitySlipService = GetActivitySlipService();
            // Only lines flagged IsNew add to totals, so lines already counted are not added again
            // on update.
            foreach (var line in item.Lines.Where(l => l.IsNew))
            {
                var slipLine = (ISAPIActivitySlipTransactionLine) line;
                var id = slipLine.ActivitySlipId;
                var activitySlip = slips.FirstOrDefault(a => a.Id == id);
                // A line whose slip id matched no loaded slip is skipped silently.
                if (activitySlip != null)
                {
                    // A non-zero PaidToEmployeeAmount adds only to that total. For example, 25
                    // raises PaidToEmployeeAmount by 25 and leaves billed values alone. With 0, a
                    // line of Amount 40 and Units 2 moves AlreadyBilledAmount from 100 to 140 and
                    // adds 2 to AlreadyBilledCount.
                    if (slipLine.PaidToEmployeeAmount != 0)
                    {
                        activitySlip.PaidToEmployeeAmount += slipLine.PaidToEmployeeAmount;
                    }
                    else
                    {
                        activitySlip.AlreadyBilledAmount = activitySlip.AlreadyBilledAmount + slipLine.Amount;
                        activitySlip.AlreadyBilledCount = activitySlip.AlreadyBilledCount + slipLine.Units;
                    }
                    // Saved once per line, so a slip with two new lines is written twice.
                    activitySlipService.UpdateItem(ds, activitySlip, false);
                }
            }
        }

        private void DeleteActivitySlipInformation(IDataSession ds, IActivitySlipTransaction item)
        {
            var slips = GetAllActivitySlips(ds, item).ToList();
            var activitySlipService = GetActivitySlipService();
            // Unlike the update path, every line is reversed, not only new ones, and the same
            // PaidToEmployeeAmount test picks which totals drop.
            foreach (ISAPIActivitySlipTransactionLine slipLine in item.Lines)
            {
                var id = slipLine.ActivitySlipId;
                var activitySlip = slips.FirstOrDefault(a => a.Id == id);
                if (activitySlip != null) 
                {
                    if (slipLine.PaidToEmployeeAmount != 0)
                    {
                        activitySlip.PaidToEmployeeAmount -= slipLine.PaidToEmployeeAmount;
                    }
                    else
                    {
                        activitySlip.AlreadyBilledAmount -= slipLine.Amount;
                        activitySlip.AlreadyBilledCount -= slipLine.Units;
                    }
                    activitySlipService.UpdateItem(ds, activitySlip, false);
                }
            }
        }

        public IEnumerable<ISAPIActivitySlipTransactionLine> GetSlipTransactionLinesByActivitySlipId(IDataSession ds, int activitySlipId)
        {
            // The session must also be an IUnitOfWork or the cast throws, and ToList runs the
            // query before returning.
            return ActivitySlipTransactionRepository.GetSlipTransactionLinesByActivitySlipId((IUnitOfWork)ds, activitySlipId).ToList();
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(System.Type t)
        {
            // Rules come from the application's validation service and are looked up by the given
            // interface type.
            var validationService = CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(CompanyFile);
            return ((ISAPIValidationService)validationService).GetInterfaceValidationRules(t);
        }
	}
}
