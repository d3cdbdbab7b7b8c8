using System;

namespace VALNEVIK.Huxley.Utilities.Sequences
{
    /// <summary>
    /// Parses event ids: the trailing digits are the running number and what stands before them the prefix.
    /// An id without trailing digits (or with more digits than a number holds) is a custom id.
    /// </summary>
    public class EventIdentifier : IEventIdentifier
    {
        private const int MaxDigits = 18;

        protected EventIdentifier(string prefix, long sequenceNumber, int digits)
        {
            EventPrefix = prefix;
            SequenceNumber = sequenceNumber;
            FormatSpecifier = new string('0', digits);
            MaxValue = digits >= MaxDigits ? long.MaxValue : (long)Math.Pow(10, digits) - 1;
        }

        public string EventPrefix { get; }

        public long SequenceNumber { get; }

        public string FormatSpecifier { get; }

        public long MaxValue { get; }

        public static IEventIdentifier From(string eventId)
        {
            var text = (eventId ?? string.Empty).Trim();
            var start = text.Length;
            while (start > 0 && char.IsDigit(text[start - 1]))
            {
                start--;
            }

            var digits = text.Length - start;
            if (digits == 0 || digits > MaxDigits)
            {
                return new CustomEventIdentifier(text);
            }

            return new EventIdentifier(text.Substring(0, start), long.Parse(text.Substring(start)), digits);
        }

        public virtual bool IsAssociatedWith(string prefix)
        {
            return string.Equals((prefix ?? string.Empty).Trim(), EventPrefix, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return EventPrefix + SequenceNumber.ToString(FormatSpecifier);
        }
    }
}
