/*
 * Service-side draft entity that adds only cloning to IDraftEntity.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIDraftEntity : IDraftEntity, ICloneable<ISAPIDraftEntity>
    {
    }
}
