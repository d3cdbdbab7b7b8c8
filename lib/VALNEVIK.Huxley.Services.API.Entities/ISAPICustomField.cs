/*
 * Service-side custom field that adds only cloning to ICustomField.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPICustomField : ICustomField, ICloneable<ISAPICustomField>
    {
    }
}
