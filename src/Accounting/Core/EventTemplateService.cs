using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Base class for accounting services that have an event template implemented.
    /// </summary>
    public abstract class EventTemplateService<TIEventTemplate, TISAPIEventTemplate, TIEventActual> : BusinessObjectService<TIEventTemplate, TISAPIEventTemplate>, ISAPIEventTemplateService<TIEventTemplate, TIEventActual>
        where TIEventTemplate : class, IBusinessEventTemplate
        where TISAPIEventTemplate : TIEventTemplate, ICloneable<TISAPIEventTemplate>
        where TIEventActual : IBusinessEventBase
    {
        /// <summary>
        /// Constructor. Creates a new instance of the <see cref="EventTemplateService{TIEventTemplate,TISAPIEventTemplate,TIEventActual}"/> class.
        /// </summary>
        /// <param name="cf">Company file to which this service belongs.</param>
        protected EventTemplateService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// Creates a new event template from an existing template
        /// </summary>
        /// <param name="template">The template on which to base the new template</param>
        /// <returns>The new template</returns>
        public virtual TIEventTemplate GetNewItem(TIEventTemplate template)
        {
            // The cast succeeds only when the caller's template is the service-side type; any
            // other implementation of the template interface throws an InvalidCastException here
            // rather than being duplicated.
            return Repository.GetDuplicateItem((TISAPIEventTemplate)template);
        }

        /// <summary>
        /// Creates an event record from an event template
        /// </summary>
        /// <param name="template">The template</param>
        /// <returns>The event record created from the event template</returns>
        public abstract TIEventActual CreateEventFromTemplate(TIEventTemplate template);

        /// <summary>
        /// Creates an event template from an existing event.
        /// </summary>
        /// <param name="actualEvent">The event from which to create the template</param>
        /// <returns>The event template</returns>
        public abstract TIEventTemplate CreateTemplateFromEvent(TIEventActual actualEvent);

        /// <summary>
        /// Copy the event data to the specified template
        /// </summary>
        /// <param name="sourceEvent">The event that contains the data to copy</param>
        /// <param name="destTemplate">The template that the data will be written to</param>
        public abstract void CopyEventToTemplate(TIEventActual sourceEvent, TIEventTemplate destTemplate);

        /// <summary>
        /// Called before items are deleted.
        /// </summary>
        /// <param name="ds">Data session.</param>
        /// <param name="itemToDelete">Item to be deleted.</param>
        protected override void OnBeforeItemDelete(IDataSession ds, TIEventTemplate itemToDelete)
        {
            // A fresh event service is created for each delete, bound to the same company file, so
            // reference clearing works against the same data as this template service.
            var eventService = CompanyFile.Application.CreateService<ISAPIBusinessEventService>(CompanyFile);

            // Transactions that point at this template must be detached first, inside the same
            // data session, so the clearing and the delete succeed or fail together and no
            // transaction is left referring to a deleted template.
            eventService.RemoveEventTemplateReferenceBySourceTemplateId(ds, itemToDelete.Id);
            // The base hook runs only after the references are cleared, so any checks or work it
            // does see transactions that no longer use this template.
            base.OnBeforeItemDelete(ds, itemToDelete);
        }
    }
}
