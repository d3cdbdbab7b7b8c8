/*
 * Matches a card whose selling details name the given printed form.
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
    /// Customers whose sales print on this form.
    /// </summary>
    public class CustomerSellingDetailsPrintedFormCriterion : ICardCriterion
    {
        private readonly string _formName;

        public CustomerSellingDetailsPrintedFormCriterion(string formName)
        {
            _formName = formName;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Cards without selling details never match; the form name is compared with ==, which
            // is ordinal and case-sensitive, so "Invoice" and "invoice" differ.
            return c.SellingDetails != null && c.SellingDetails.PrintedForm == _formName;
        }
    }
}
