/*
 * Runs due single-event schedules. After authorization it opens a summary data session and asks
 * the service for the user's schedules due as of today. It then performs each schedule's actions
 * against the given due date and returns the results in the order received.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(ISingleEventScheduleService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntSingleEventScheduleService))]
    public class SingleEventScheduleService : ScheduleServiceBase<ISingleEventSchedule, ISAPISingleEventSchedule>,
        ISAPISingleEventScheduleService
    {
        #region constructor
        public SingleEventScheduleService(ICompanyFile cf) : base(cf) { }
        #endregion

        #region implementation ISAPIScheduleServiceBase
        public override IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId)
        {
            Authorize();

            var schedules = new List<IEventCreatedFromTemplate>();
            using (var uow = CompanyFile.GetSummaryDataSession(true))
            {
                // Schedules are selected by today's date, not by dueDate, which is only passed to
                // PerformActions; warningCallback is not used.
                foreach (var schedule in CompanyFile.Application.CreateService<ISAPISingleEventScheduleService>(CompanyFile).GetDueSchedules(uow, DateUtility.TodayForServices(), userId))
                {
                    var eventTemplate = PerformActions(uow, schedule, dueDate);
                    // Each result is added as returned, including any null.
                    schedules.Add(eventTemplate);
                }
            }
            return schedules;
        }
        #endregion
    }
}
