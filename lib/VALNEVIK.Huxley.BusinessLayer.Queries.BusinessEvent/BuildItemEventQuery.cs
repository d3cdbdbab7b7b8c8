using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>
    /// The auto-builds that meet every criterion added.
    /// </summary>
    public class BuildItemEventQuery : Query<ISAPIBuildItemEvent>
    {
    }
}
