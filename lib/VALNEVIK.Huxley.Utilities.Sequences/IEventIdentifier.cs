namespace VALNEVIK.Huxley.Utilities.Sequences
{
    /// <summary>An event id taken apart: its prefix and its running number (e.g. "INV-" and 123 of "INV-000123").</summary>
    public interface IEventIdentifier
    {
        string EventPrefix { get; }

        long SequenceNumber { get; }

        /// <summary>The number format that writes the number back as it stood ("000000").</summary>
        string FormatSpecifier { get; }

        /// <summary>The largest number that fits the format.</summary>
        long MaxValue { get; }

        /// <summary>Whether the id carries this prefix.</summary>
        bool IsAssociatedWith(string prefix);
    }
}
