/*
 * Matches a card when either its selling income account or its buying expense account equals the
 * stored id.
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
    /// Cards whose sales or purchases go to this account.
    /// </summary>
    public class AccountCriterion : ICardCriterion
    {
        private readonly int _accountId;

        public AccountCriterion(int accountId)
        {
            _accountId = accountId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            // The explicit cast means an item that is not a business-layer Card throws
            // InvalidCastException.
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Either side is enough, and a null details object only fails its own side: with id
            // 40, a card with no selling details but expense account 40 matches.
            return (c.SellingDetails != null && c.SellingDetails.IncomeAccountId == _accountId) || (c.BuyingDetails != null && c.BuyingDetails.ExpenseAccountId == _accountId);
        }
    }
}
