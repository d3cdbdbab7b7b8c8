/*
 * Service-side move-item track; it adds no members to IMoveItemTrack.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIMoveItemTrack : IMoveItemTrack
    {
    }
}
