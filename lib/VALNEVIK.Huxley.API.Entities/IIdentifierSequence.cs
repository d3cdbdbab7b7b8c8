using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A running document-number sequence, by the kind of document it numbers.</summary>
    public interface IIdentifierSequence
    {
        IdentifierSequenceEventType SequenceType { get; set; }
    }
}
