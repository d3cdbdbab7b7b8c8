/*
 * Matches a card when the given tax code is set on its selling or buying details, either as the
 * main or as the freight tax code.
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
    /// Cards whose sales or purchases (or their freight) start with this tax code.
    /// </summary>
    public class TaxCodeCriterion : ICardCriterion
    {
        private readonly int _taxCodeId;

        public TaxCodeCriterion(int taxCodeId)
        {
            _taxCodeId = taxCodeId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Four ids are tried in turn: sale, sale freight, purchase and purchase freight. A
            // null details object skips its pair, and any single equal id makes the card match.
            return (c.SellingDetails != null && (c.SellingDetails.TaxCodeId == _taxCodeId || c.SellingDetails.FreightTaxCodeId == _taxCodeId)) || (c.BuyingDetails != null && (c.BuyingDetails.TaxCodeId == _taxCodeId || c.BuyingDetails.FreightTaxCodeId == _taxCodeId));
        }
    }
}
