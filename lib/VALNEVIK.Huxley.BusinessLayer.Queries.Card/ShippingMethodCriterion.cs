/*
 * Matches a card when its selling or buying details use the given shipping method.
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
    /// Cards whose sales or purchases ship by this method.
    /// </summary>
    public class ShippingMethodCriterion : ICardCriterion
    {
        private readonly int _shippingMethodId;

        public ShippingMethodCriterion(int shippingMethodId)
        {
            _shippingMethodId = shippingMethodId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Either side alone is enough; each side is skipped when its details are null, so a
            // card holding the method only on purchases still matches.
            return (c.SellingDetails != null && c.SellingDetails.ShippingMethodId == _shippingMethodId) || (c.BuyingDetails != null && c.BuyingDetails.ShippingMethodId == _shippingMethodId);
        }
    }
}
