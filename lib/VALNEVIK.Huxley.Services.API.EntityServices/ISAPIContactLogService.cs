/*
 * Extends the contact-log service with members keyed by a card id and with an insert that also
 * takes a number-cycle flag. Each added member takes its IDataSession as the first argument.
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
    public interface ISAPIContactLogService : IIntContactLogService, ISAPIBusinessObjectService<IContactLog>
    {
        IContactLog GetNewItem(IDataSession ds, int cardId);

        /// <summary>
        /// Gives only a count as an int, while GetItemsByCardId returns the entries themselves for
        /// the same card id.
        /// </summary>
        int GetContactLogCountByCardId(IDataSession ds, int cardId);

        IEnumerable<IContactLog> GetItemsByCardId(IDataSession ds, int cardId);

        /// <summary>Inserts the log entry in the data session, validated when enableNumberCycle is set.</summary>
        new IContactLog InsertItem(IDataSession ds, IContactLog item, bool enableNumberCycle);
    }
}
