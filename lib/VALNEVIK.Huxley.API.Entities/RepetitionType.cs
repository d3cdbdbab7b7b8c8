namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How long a schedule repeats: not at all, a number of times, or until an end date.
    /// </summary>
    public enum RepetitionType
    {
        NoRepeat = 0,
        RepeatXTimes = 1,
        RecurForSpec = RepeatXTimes,
        RepeatUntilDate = 2,
        EndDate = RepeatUntilDate
    }
}
