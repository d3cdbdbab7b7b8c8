/*
 * Extends IBuildItemEventService without adding any members.
 */
namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IIntBuildItemEventService : IBuildItemEventService
    {
    }
}
