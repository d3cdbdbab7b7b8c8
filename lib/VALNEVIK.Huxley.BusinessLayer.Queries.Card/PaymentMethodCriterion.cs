/*
 * Matches a card when any of its customer payment, supplier payment or refund details uses the
 * given payment method id.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.Card;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Card
{
    /// <summary>
    /// Cards that pay, are paid or are refunded with this payment method.
    /// </summary>
    public class PaymentMethodCriterion : ICardCriterion
    {
        private readonly int _paymentMethodId;

        public PaymentMethodCriterion(int paymentMethodId)
        {
            _paymentMethodId = paymentMethodId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Each of the three detail sets is checked only when present; the checks run left to
            // right and stop at the first hit, so a card lacking all three returns false.
            return (c.CustomerPaymentDetails != null && c.CustomerPaymentDetails.PaymentMethodId == _paymentMethodId) || (c.SupplierPaymentDetails != null && c.SupplierPaymentDetails.PaymentMethodId == _paymentMethodId) || (c.RefundDetails != null && c.RefundDetails.PaymentMethodId == _paymentMethodId);
        }
    }
}
