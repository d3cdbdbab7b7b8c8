using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A heading line of a sale event (a description only).
    /// </summary>
    public interface ISaleEventHeaderLine : ISaleEventLineBase
    {

    }
}
