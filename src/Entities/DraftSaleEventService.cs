/*
 * Manages draft sale events through the Draft, Finalised and Deleted states. SaveAsDraft stamps
 * the Draft state and inserts, and OnInsertItem fills in defaults for payment method, surcharge
 * and BPay. Finalise accepts only a draft in the Draft state. It maps the draft onto a new sale
 * event and submits it through the sale container service. Only after that does it mark the draft
 * Finalised and return the new sale event id. Delete rejects finalised drafts and drafts with a
 * FinalisedEntityId. Otherwise it marks the draft Deleted through an update rather than removing
 * it.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Drafts.Helpers;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ApplicationServices.Container;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IDraftSaleEventService))]
    [EndpointContract(typeof(IDraftSaleEventService))]
    public class DraftSaleEventService : BusinessObjectService<IDraftSaleEvent, ISAPIDraftSaleEvent>, ISAPIDraftSaleEventService
    {
        public DraftSaleEventService(ICompanyFile cf)
          : base(cf)
        {
        }

        public IDraftSaleEvent SaveAsDraft(IDraftSaleEvent entity)
        {
            entity.SetDraftState(DraftState.Draft);
            return InsertItem(entity);
        }

        public int Finalise(int draftEntityId)
        {
            // Casting a null result gives null, so the missing-draft check below still applies.
            DraftSaleEvent draft = (DraftSaleEvent)GetItemById(draftEntityId);

            // Validate the draft
            if (draft == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_Entity_NotFound, "Could not find draft");
            }

            // Only the Draft state can be finalised; both Deleted and Finalised drafts are
            // rejected here.
            if (draft.DraftState != DraftState.Draft)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_CannotFinaliseDeletedOrFinalisedDraft, "Cannot finalise a deleted or finalised draft.");
            }

            // Load up the sale container service
            ISaleContainerService saleContainerService = CompanyFile.Application.CreateService<ISaleContainerService>(CompanyFile);

            // Load up the sale event service 
            ISaleEventService saleEventService = CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);
            // The draft is mapped onto this blank sale event. The mapped event must carry an
            // AccountId, because the container reads AccountId.Value, which throws when it is
            // null.
            ISaleEvent saleEvent = saleEventService.GetNewItem();

            // Map from the draft to the sale event
            ISaleEvent mappedSaleEventFromDraft = DraftToSaleEventContainer.Map(draft, saleEventService, (SaleEvent)saleEvent);

            // Create a sale container with the draft as an input
            SaleEventContainer saleContainer = new SaleEventContainer
            {
                SaleEvent = mappedSaleEventFromDraft,
                AccountId = mappedSaleEventFromDraft.AccountId.Value
            };

            // Create a sale event from the draft
            int newSaleEventId;
            // ProcessContainer's other out values are not used; only newSaleEventId is returned.
            Guid dummyGuid;
            string dummyString;
            int dummyInt;
            // Any exception from processing or from marking the draft is wrapped in
            // Draft_CouldNotFinaliseDraft, with the original kept as the inner exception.
            try
            {
                // The draft is marked Finalised only after ProcessContainer returns, so a failed
                // sale leaves it in the Draft state and it can be finalised again.
                saleContainerService.ProcessContainer(saleContainer, out newSaleEventId, out dummyGuid, out dummyInt, out dummyString);

                // Mark the draft as finalised
                MarkDraftAsFinalised(draftEntityId);

                return newSaleEventId;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_CouldNotFinaliseDraft, "Failed to finalise sale event.", ex);
            }
        }

        /// <summary>
        /// The base insert runs first, then the defaults are filled in. An unset
        /// OnlinePaymentMethod becomes Link.
        /// </summary>
        protected override void OnInsertItem(IDataSession ds, IDraftSaleEvent eventToInsert)
        {
            base.OnInsertItem(ds, eventToInsert);

            DraftSaleEvent draftEvent = (DraftSaleEvent)eventToInsert;

            if (!draftEvent.OnlinePaymentMethod.HasValue)
            {
                draftEvent.OnlinePaymentMethod = (int)sdOnlinePaymentMethodType.Link; // We don't currently allow this to be set via the api.
            }

            // Properties are added only when the key is absent, so a value already in Properties
            // wins over the CanApplySurcharge flag.
            if (!draftEvent.Properties.ContainsKey(EventPropertyKeys.CanApplySurcharge))
            {
                // If CanApplySurcharge is null, the stored property is true.
                draftEvent.Properties.Add(EventPropertyKeys.CanApplySurcharge, new PropertyObject(draftEvent.CanApplySurcharge.GetValueOrDefault(true)));
            }

            if (!draftEvent.Properties.ContainsKey(EventPropertyKeys.CanApplyBPay))
            {
                // If CanApplyBPay is null, the stored property is false.
                draftEvent.Properties.Add(EventPropertyKeys.CanApplyBPay, new PropertyObject(draftEvent.CanApplyBPay.GetValueOrDefault(false)));
            }
        }

        /// <summary>
        /// Loads the draft again by id rather than reusing the instance Finalise loaded, and saves
        /// the Finalised state through UpdateItem.
        /// </summary>
        internal void MarkDraftAsFinalised(int draftEntityId)
        {
            DraftSaleEvent draft = (DraftSaleEvent)GetItemById(draftEntityId);
            draft.SetDraftState(DraftState.Finalised);
            UpdateItem(draft);
        }

        public void Delete(int draftEntityId)
        {
            DraftSaleEvent draft = (DraftSaleEvent)GetItemById(draftEntityId);

            if (draft == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_Entity_NotFound, "Could not find draft");
            }

            // Validate if the draft can be deleted
            if (draft.DraftState == DraftState.Finalised)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_CannotDeletedFinalisedDraft, "Cannot delete a finalised draft");
            }

            // A draft that is not in the Finalised state is still refused once it has a
            // FinalisedEntityId; both refusals use the same exception code.
            if (draft.FinalisedEntityId != null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.Draft_CannotDeletedFinalisedDraft, "Cannot delete a draft that has a FinalisedEntityId");
            }

            // Validation has passed - mark the draft as deleted
            draft.SetDraftState(DraftState.Deleted);
            // The delete is an update, so the row stays with its state set to Deleted, and
            // Finalise will then refuse it.
            UpdateItem(draft);
        }
    }
}
