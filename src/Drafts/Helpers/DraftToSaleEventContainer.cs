/*
 * Copies a draft sale's header fields, payment term and lines onto a sale event that the caller
 * supplies, and returns that same object. DraftToSaleEventLines maps the lines using the draft's
 * layout and tax-inclusive flag. The mapped lines are appended after any lines the sale event
 * already holds.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.Drafts.Mapping.Lines;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Drafts.Helpers
{
    public class DraftToSaleEventContainer
    {
        public static ISaleEvent Map(DraftSaleEvent draftSaleEvent, ISaleEventService saleEventService, SaleEvent saleEvent)
        {
            saleEvent.AccountId = draftSaleEvent.AccountId;
            saleEvent.Address = draftSaleEvent.Address;
            // Nullable draft flags collapse to their default here, so a missing CanApplySurcharge
            // becomes false.
            saleEvent.CanApplySurcharge = draftSaleEvent.CanApplySurcharge.GetValueOrDefault();
            saleEvent.CanApplyBPay = draftSaleEvent.CanApplyBPay;
            saleEvent.DateOccurred = draftSaleEvent.DateOccurred;
            saleEvent.CardId = draftSaleEvent.CardId;
            saleEvent.ReferenceForCard = draftSaleEvent.ReferenceForCard;
            saleEvent.Comment = draftSaleEvent.Comment;
            saleEvent.OnlinePaymentMethod = draftSaleEvent.OnlinePaymentMethod.GetValueOrDefault();
            saleEvent.Description = draftSaleEvent.Description?.Trim();
            // A null draft UID leaves whatever UID the sale event already carries.
            if (draftSaleEvent.UID != null)
                saleEvent.UID = draftSaleEvent.UID;
            // Every mapped sale gets the combined None, Print and Email delivery flags, whatever
            // the draft says.
            saleEvent.DeliveryIntention = (int)(DeliveryIntention.None | DeliveryIntention.Print | DeliveryIntention.Email);
            saleEvent.Properties.Add(EventPropertyKeys.Layout, new PropertyObject(draftSaleEvent.Layout.GetValueOrDefault()));
            saleEvent.Properties.Add(EventPropertyKeys.IsTaxInclusiveOnScreen, new PropertyObject(draftSaleEvent.IsTaxInclusiveOnScreen.GetValueOrDefault()));
            saleEvent.Term = MapToSaleEventTerm(draftSaleEvent.Term);
            saleEvent.Lines.AddRange(
                DraftToSaleEventLines.MapSaleEventLineItems(draftSaleEvent.Lines, saleEvent.Lines,
                    saleEventService, draftSaleEvent.IsTaxInclusiveOnScreen, draftSaleEvent.Layout));
            return saleEvent;
        }

        public static Term MapToSaleEventTerm(Term draftEntityTerm)
        {
            // A missing draft term yields a new Term with default values rather than null.
            // Otherwise the five fields are copied into a new object, so the draft's Term instance
            // is not shared.
            if (draftEntityTerm == null)
                return new Term();

            return new Term
            {
                ChargeForLatePayment = draftEntityTerm.ChargeForLatePayment,
                DiscountForEarlyPayment = draftEntityTerm.DiscountForEarlyPayment,
                NumberOfDaysForBalanceDue = draftEntityTerm.NumberOfDaysForBalanceDue,
                NumberOfDaysForDiscount = draftEntityTerm.NumberOfDaysForDiscount,
                PaymentType = draftEntityTerm.PaymentType
            };
        }
    }
}
