using System.Collections.Generic;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// The objects a data context will insert, update and delete on its next submit.
    /// </summary>
    public class ChangeSet
    {
        public ChangeSet(IList<object> inserts, IList<object> updates, IList<object> deletes)
        {
            Inserts = inserts;
            Updates = updates;
            Deletes = deletes;
        }

        public IList<object> Inserts { get; }

        public IList<object> Updates { get; }

        public IList<object> Deletes { get; }
    }
}
