using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The purchase update that names whether the change is logged as a user's edit; a bill's update writes no
    /// log of its own, so both save the bill the same way, validated.
    /// </summary>
    public static class LoggedUpdateExtensions
    {
        public static IPurchaseEvent UpdateItem(this PurchaseEventService service, IDataSession ds, IPurchaseEvent item, bool writeLog)
        {
            return service.UpdateItem(ds, item);
        }
    }
}
