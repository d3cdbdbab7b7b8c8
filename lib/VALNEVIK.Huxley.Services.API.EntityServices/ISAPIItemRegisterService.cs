/*
 * Extends the item register service with a batch Update, a get-or-create by item and date, and two
 * queries by item id.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIItemRegisterService : IIntItemRegisterService, ISAPIBusinessObjectService<IItemRegister>
    {
        /// <summary>
        /// performValidation defaults to true, so callers must pass false explicitly to update
        /// without it.
        /// </summary>
        void Update(IDataSession ds, IEnumerable<IItemRegister> items, bool performValidation = true);

        IItemRegister GetOrCreateNewItem(IDataSession ds, int itemId, DateTime dateOccurred);

        IEnumerable<IItemRegister> GetItemRegisterByItemId(IDataSession ds, int itemId);

        /// <summary>
        /// Has the same parameters and return type as GetItemRegisterByItemId above, so the
        /// signature alone does not tell the two apart.
        /// </summary>
        IEnumerable<IItemRegister> GetItemsByItemId(IDataSession ds, int itemId);
    }
}
