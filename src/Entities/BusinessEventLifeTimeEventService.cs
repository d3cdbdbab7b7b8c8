/*
 * Reads the lifetime events of a business event and replaces a business event's events with a new
 * entry plus a "callout" entry. The read opens its own unit of work and returns a list that has
 * already been filled. SetSingleWithCallout runs inside one transaction scope. It deletes the
 * event's existing entries, inserts the given entry, then builds and inserts a callout entry whose
 * Content is the id the first insert got back. Inserts pass with no validation results, since
 * PerformInsertValidation returns an empty set.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;

using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IBusinessEventLifeTimeEventService))]
    [EndpointContract(typeof(ISAPIBusinessEventLifeTimeEventService))]
    public class BusinessEventLifeTimeEventService : BusinessObjectService<IBusinessEventLifeTimeEvent, ISAPIBusinessEventLifeTimeEvent>, ISAPIBusinessEventLifeTimeEventService
    {
        #region Property: BusinessEvenLifeTimeEventsRepository

        private VALNEVIK.Huxley.BusinessLayer.API.Repositories.IBusinessEventLifeTimeEventRepository BusinessEventLifeTimeEventsRepository
        {
            // Casts the base class's Repository to the lifetime-event repository; if the
            // repository is of another type, the cast throws InvalidCastException.
            get { return (VALNEVIK.Huxley.BusinessLayer.API.Repositories.IBusinessEventLifeTimeEventRepository)Repository; }
        }

        #endregion

        #region Constructor

        public BusinessEventLifeTimeEventService(ICompanyFile cf)
            : base(cf)
        {
        }

        #endregion

        #region GetByBusinessEventId

        public IEnumerable<IBusinessEventLifeTimeEvent> GetByBusinessEventId(int businessEventId)
        {
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList fills the list while the unit of work is still open, so callers can
                // enumerate the result after the using block has disposed it.
                return BusinessEventLifeTimeEventsRepository.GetByBusinessEventId(unitOfWork, businessEventId).ToList();
            }
        }

        #endregion

        #region SetSingleWithCallout

        public IEnumerable<IBusinessEventLifeTimeEvent> SetSingleWithCallout(IBusinessEventLifeTimeEvent businessEventLifeTimeEvent)
        {
            var result = new List<IBusinessEventLifeTimeEvent>();
            // Complete is reached only when the delete and both inserts succeed, so an exception
            // in any step leaves the scope uncompleted.
            using (var scope = new HuxleyTransactionScope(((ICompanyFile)CompanyFile).Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection))
            {
                // Deleting first means the business event ends with just the two entries inserted
                // below, not those added to the older ones.
                DeleteExistingBusinessEventLifeTimeEvent(businessEventLifeTimeEvent.BusinessEventId);

                var insertReturned = this.InsertItem(businessEventLifeTimeEvent);
                result.Add(insertReturned);

                // Uses the item InsertItem returned, not the argument, because only the stored
                // item carries the assigned Id. For example, if the insert returns Id 42, the
                // callout's Content becomes "42".
                var CalloutBusinessEventLifeTimeEvent = this.FormCalloutBusinessEventLifeTimeEvent(result.First());
                result.Add(this.InsertItem(CalloutBusinessEventLifeTimeEvent));

                scope.Complete();
            }
            // The list holds two items: the inserted entry first, then its callout.
            return result;
        }

        /// <summary>
        /// Builds the callout entry but does not save it. It copies BusinessEventId and OccurredAt
        /// so both entries belong to the same event and share its timestamp.
        /// </summary>
        private IBusinessEventLifeTimeEvent FormCalloutBusinessEventLifeTimeEvent(IBusinessEventLifeTimeEvent businessEventLifeTimeEvent)
        {
            var calloutBusinessEventLifeTimeEvent = this.GetNewItem();
            calloutBusinessEventLifeTimeEvent.BusinessEventId = businessEventLifeTimeEvent.BusinessEventId;
            calloutBusinessEventLifeTimeEvent.Content = businessEventLifeTimeEvent.Id.ToString();//callout entry set callout id on content
            calloutBusinessEventLifeTimeEvent.Type = "callout";
            calloutBusinessEventLifeTimeEvent.OccurredAt = businessEventLifeTimeEvent.OccurredAt;
            return calloutBusinessEventLifeTimeEvent;
        }

        private void DeleteExistingBusinessEventLifeTimeEvent(int businessEventId)
        {
            var existingEvents = this.GetByBusinessEventId(businessEventId).ToList();
            // Skips the DeleteItems call when the business event has no entries yet.
            if (existingEvents.Any())
            {
                this.DeleteItems(existingEvents.Select(c => c.Id));
            }
        }
        #endregion

        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IBusinessEventLifeTimeEvent entity)
        {
            return Enumerable.Empty<IValidationResult>();
        }
    }
}
