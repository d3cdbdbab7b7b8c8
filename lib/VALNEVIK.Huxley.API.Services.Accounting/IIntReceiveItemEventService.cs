/*
 * Adds no members; it joins the receive item service with IIntBusinessObjectService for its
 * events.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    public interface IIntReceiveItemEventService : IReceiveItemEventService, IIntBusinessObjectService<IReceiveItemEvent>
    {
    }
}
