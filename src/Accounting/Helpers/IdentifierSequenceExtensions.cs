/*
 * Maps each sale or purchase voucher kind to the IdentifierSequenceEventType whose number sequence
 * it draws from. Every overload first asks IsMiscellaneousVoucher, and miscellaneous vouchers go
 * to an application-event sequence: ApplicationEvent for sales, PurchaseApplicationEvent for
 * purchases. Other sale vouchers share SaleInvoice unless the caller asks for a separate sequence,
 * while all other purchase vouchers map to PurchaseInvoice.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Extensions;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    public static class IdentifierSequenceExtensions
    {
        /// <summary>
        /// For a non-miscellaneous sale event, useSeparateSequence picks Invoice over the shared
        /// SaleInvoice; the miscellaneous check wins regardless of the flag.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this ISaleEventVoucher voucher, Boolean useSeparateSequence = false)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.ApplicationEvent;
            }
            else
            {
                return (useSeparateSequence)
                        ? IdentifierSequenceEventType.Invoice // Separate Invoice
                        : IdentifierSequenceEventType.SaleInvoice; // Global
            }
        }

        /// <summary>
        /// Same pattern as the sale event overload, but a separate sequence yields SaleOrder; with
        /// the default false, sale orders draw from the same SaleInvoice sequence as sale events.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this ISaleOrderVoucher voucher, Boolean useSeparateSequence = false)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.ApplicationEvent;
            }
            else
            {
                return (useSeparateSequence)
                        ? IdentifierSequenceEventType.SaleOrder // Separate Sale Order
                        : IdentifierSequenceEventType.SaleInvoice; // Global
            }
        }

        /// <summary>
        /// Quotes follow the same rule, with Quote as the separate sequence and SaleInvoice
        /// otherwise.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this ISaleQuoteVoucher voucher, Boolean useSeparateSequence = false)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.ApplicationEvent;
            }
            else
            {
                return (useSeparateSequence)
                        ? IdentifierSequenceEventType.Quote // Separate Quote
                        : IdentifierSequenceEventType.SaleInvoice; // Global
            }
        }

        /// <summary>
        /// Purchase overloads take no separate-sequence flag, so every non-miscellaneous purchase
        /// voucher maps to PurchaseInvoice.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this IPurchaseEventVoucher voucher)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.PurchaseApplicationEvent;
            }
            else
            {
                return IdentifierSequenceEventType.PurchaseInvoice;
            }
        }

        /// <summary>
        /// Purchase orders resolve exactly like purchase events: PurchaseApplicationEvent when
        /// miscellaneous, otherwise PurchaseInvoice.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this IPurchaseOrderVoucher voucher)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.PurchaseApplicationEvent;
            }
            else
            {
                return IdentifierSequenceEventType.PurchaseInvoice;
            }
        }

        /// <summary>
        /// Purchase quotes also share the PurchaseInvoice sequence when not miscellaneous.
        /// </summary>
        public static IdentifierSequenceEventType GetIdentifierSequenceEventType(this IPurchaseQuoteVoucher voucher)
        {
            if (voucher.IsMiscellaneousVoucher())
            {
                // Harvest
                return IdentifierSequenceEventType.PurchaseApplicationEvent;
            }
            else
            {
                return IdentifierSequenceEventType.PurchaseInvoice;
            }
        }
    }
}
