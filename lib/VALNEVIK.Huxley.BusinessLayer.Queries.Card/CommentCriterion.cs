/*
 * Matches a card when either its selling or its buying details point at the given comment id.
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
    /// Cards whose sale or purchase comment is this one.
    /// </summary>
    public class CommentCriterion : ICardCriterion
    {
        private readonly int _commentId;

        public CommentCriterion(int commentId)
        {
            _commentId = commentId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Each side is tested only when its details exist, so a card lacking both never
            // matches; having the comment on either side is enough.
            return (c.SellingDetails != null && c.SellingDetails.SaleCommentId == _commentId) || (c.BuyingDetails != null && c.BuyingDetails.PurchaseCommentId == _commentId);
        }
    }
}
