using VALNEVIK.Huxley.API.Configuration;
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Linq;

using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Service class for creating a <see cref="SaleEvent"/> based on a <see cref="SaleEventTemplate"/> that is linked to an <see cref="CreateSaleEventFromTemplateAction"/>
    /// </summary>
    [RegisterProfiledType(typeof(ICreateSaleEventFromTemplateActionService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICreateSaleEventFromTemplateActionService))]
    public class CreateSaleEventFromTemplateActionService : ActionServiceBase<ICreateSaleEventFromTemplateAction, ISAPICreateSaleEventFromTemplateAction>, ICreateSaleEventFromTemplateActionService, ISAPICreateSaleEventFromTemplateActionService
    {
        /// <summary>
        /// This is a Windows time zone id, so FindSystemTimeZoneById fails where that id is absent
        /// and the class cannot initialise.
        /// </summary>
        private const string MelbourneTimeZoneId = "AUS Eastern Standard Time";
        /// <summary>
        /// The cutoff is midnight at the start of 1 October 2026 in that zone, stored in UTC, and
        /// daylight saving is applied by the conversion.
        /// </summary>
        private static readonly System.DateTime SurchargeRemovalUtc = System.TimeZoneInfo.ConvertTimeToUtc(new System.DateTime(2026, 10, 1, 0, 0, 0, System.DateTimeKind.Unspecified),
            System.TimeZoneInfo.FindSystemTimeZoneById(MelbourneTimeZoneId));

        /// <summary>
        /// Create instance of CreateSaleEventFromTemplateActionService
        /// </summary>
        /// <param name="cf">The company file that will be impacted.</param>
        public CreateSaleEventFromTemplateActionService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Create a new <see cref="IBaseTransferEvent"/> from a <see cref="ISaleEventTemplate"/> that is tied to an action with a populated Schedule. This can give a validation exception is item fails validation.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Sale event template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <returns>A newly generated object.</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateSaleEventFromTemplateAction action, DateTime dateOccured)
        {
            // The results are discarded, so this overload reports failure only through the
            // exception from the base insert.
            IEnumerable<IValidationResult> validationResults;
            // Warnings are ignored, so only errors can stop the sale from being created.
            return this.PerformAction(ds, action, dateOccured, out validationResults, true);
        }

        /// <summary>
        /// Create a new <see cref="ISaleEvent"/> from a <see cref="ISaleEventTemplate"/> that is tied to an action with a populated Schedule.
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Sale event template action containing the action and schedule IDs.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="validationResults">Output the validation results from the item being inserted.</param>
        /// <returns>A newly generated object</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public IBaseTransferEvent PerformAction(IDataSession ds, ICreateSaleEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> validationResults)
        {
            // Warnings are kept here and returned to the caller through validationResults.
            return this.PerformAction(ds, action, dateOccured, out validationResults, false);
        }

        /// <summary>
        /// Both public overloads meet here, differing only in the ignoreWarnings flag.
        /// </summary>
        private IBaseTransferEvent PerformAction(IDataSession dataSession, ICreateSaleEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // The base class builds the sale through CreateEvent and then inserts it through the
            // sale event service.
            return this.InsertItem<ISaleEvent, ISAPISaleEventService>(dataSession, action, dateOccurred, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Validate for Sale Event Template
        /// </summary>
        /// <param name="ds">Data session to be used.</param>
        /// <param name="action">Sale event template action needed for validation.</param>
        /// <param name="dateOccured">The local time that this event occurred.</param>
        /// <param name="results">Output the validation results from the item being validated.</param>
        /// <returns>Return true if validation succeeds.</returns>
        /// <exception cref="QualifiedIntException">Throws <see cref="QualifiedIntException"/> if a template does not exists.</exception>
        public override bool ValidateAction(IDataSession ds, ICreateSaleEventFromTemplateAction action, DateTime dateOccured, out IEnumerable<IValidationResult> results)
        {
            return this.Validate<ISaleEvent, ISAPISaleEventService>(ds, action, dateOccured, out results);
        }

        /// <summary>
        /// Returns null when the template is missing, and the base class must handle that null.
        /// </summary>
        internal protected override IAggregateRoot CreateEvent(IDataSession dataSession, ICreateFromTemplateAction action, DateTime dateOccurred)
        {
            ISaleEvent newEvent = null;

            //get the template
            var templateService = GetService<ISAPISaleEventTemplateService>();
            var template = templateService.GetItemById(dataSession, action.TemplateId);

            if (template != null)
            {
                newEvent = templateService.CreateEventFromTemplate(template);
                // The template link is cleared so the new sale does not stay tied to its template.
                newEvent.SourceTemplateId = null;
                // The sale takes the scheduled occurrence date in place of the template's date.
                newEvent.DateOccurred = dateOccurred;

                if (action.UseCustomNumber)
                {
                    // Set after the copy, so the custom number overrides the template's number.
                    newEvent.EventId = action.CustomNumber;
                }

                // The check uses the current time rather than dateOccurred, so a backdated
                // occurrence created after the cutoff still loses surcharges.
                var now = DateUtility.NowForServices();

                // The comparison holds only if NowForServices returns UTC like SurchargeRemovalUtc
                // does; otherwise the switch moves by the zone offset.
                if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia
                    && now >= SurchargeRemovalUtc)
                {
                    // Surcharges are only ever turned off here and never turned on, so outside
                    // Australia or before the cutoff the template's setting is kept.
                    newEvent.CanApplySurcharge = false;
                }
            }
            return newEvent;
        }

        /// <summary>
        /// GetSchedulesByTemplateId
        /// </summary>
        public override IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId)
        {
            // The cast to CreateSaleEventFromTemplateAction assumes the repository holds only that
            // type, and First throws for an action with no schedule link.
            return Repository.GetAllItemsE((IUnitOfWork)ds)
                                        .Where(a => ((ICreateFromTemplateAction)a).TemplateId == templateId)
                                        .Cast<CreateSaleEventFromTemplateAction>()
                                        .Select(a => ((BusinessLayer.Entities.Action)a).ScheduleAction.First().ScheduleId);
        }
    }
}
