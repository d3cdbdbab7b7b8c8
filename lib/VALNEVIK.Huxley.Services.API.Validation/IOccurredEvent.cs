using System;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// An event dated when it occurred, validated against the conversion date, lock date and financial year.
    /// </summary>
    public interface IOccurredEvent
    {
        int Id { get; }

        DateTime DateOccurred { get; }
    }
}
