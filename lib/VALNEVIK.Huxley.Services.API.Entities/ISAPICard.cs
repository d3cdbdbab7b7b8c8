/*
 * Service-side card combining ICard and IIntCard, with cloning added.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPICard : ICard, IIntCard, ICloneable<ISAPICard>
    {
    }
}
