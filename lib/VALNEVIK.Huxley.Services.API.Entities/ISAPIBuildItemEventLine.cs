/*
 * Service-side build item event line that adds no members to IBuildItemEventLine.
 */
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIBuildItemEventLine : IBuildItemEventLine
    {
    }
}
