using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>A running document-number sequence: prefix, number format, maximum and its last number.</summary>
    public interface ISAPIIdentifierSequence : VALNEVIK.Huxley.API.Entities.IIdentifierSequence, IAggregateRoot, ICloneable<ISAPIIdentifierSequence>
    {
        int Id { get; }

        string Prefix { get; set; }

        string FormatSpecifier { get; set; }

        long MaxValue { get; set; }

        ISAPISequenceNumber SequenceNumber { get; set; }
    }
}
