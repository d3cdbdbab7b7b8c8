using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of the business activity statement options.
    /// </summary>
    public interface ISAPIBASLinkOptions : IBASLinkOptions, ICloneable<ISAPIBASLinkOptions>
    {
    }
}
