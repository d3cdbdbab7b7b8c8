/*
 * Service-side item image that adds no members to IItemImage.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIItemImage : IItemImage
    {
    }
}
