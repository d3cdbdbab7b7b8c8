using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIBuildItemEvent : IBuildItemEvent, VALNEVIK.Huxley.Services.API.Events.ISAPIBusinessEvent, ICloneable<ISAPIBuildItemEvent>
    {
        /// <summary>Whether the event's money has gone into a bank deposit.</summary>
        bool IsDeposited { get; set; }

        /// <summary>The build this one reverses.</summary>
        int? ReversedBuildItemEventId { get; set; }

        /// <summary>Whether the property's value differs from the one read from the file.</summary>
        bool IsPropertyDirty(string propertyName);

    }
}
