/*
 * Declares the inventory transaction contract over IBusinessObjectService<IInventoryTransaction>:
 * a lookup by event id, creation of move-item transactions, and accessors that hand out
 * purchase-event, tax-code and tax services.
 */
using VALNEVIK.Huxley.Services.API.EntityServices;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IInventoryTransactionService : IBusinessObjectService<IInventoryTransaction>
    {
        IEnumerable<IInventoryTransaction> GetTransactionsByEventId(int eventId);

        /// <summary>
        /// Returns nothing; assetAccountId and cogsAccountId are nullable ints, while quantity is a
        /// double and alternativePrice a decimal.
        /// </summary>
        void CreateMoveItemTransaction(IEnumerable<IMoveItemTrack> moveItemFlow, DateTime transactionDate, int moveEventId, double quantity, decimal alternativePrice, int? assetAccountId, int? cogsAccountId, int itemId, int locationId);

        ISAPIPurchaseEventService GetPurchaseEventService();

        ISAPITaxCodeService GetTaxCodeService();

        ISAPITaxService GetTaxService();
    }
}
