/*
 * Service-side business event lifetime event that adds only cloning to
 * IBusinessEventLifeTimeEvent.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIBusinessEventLifeTimeEvent : IBusinessEventLifeTimeEvent, ICloneable<ISAPIBusinessEventLifeTimeEvent>
    {
    }
}
