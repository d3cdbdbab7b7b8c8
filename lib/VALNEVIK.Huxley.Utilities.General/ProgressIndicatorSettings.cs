namespace VALNEVIK.Huxley.Utilities.General
{
    /// <summary>
    /// The part of a parent task's progress (start and span, in percent) that a sub-task fills.
    /// </summary>
    public class ProgressIndicatorSettings
    {
        public ProgressIndicatorSettings(double startPercent, double spanPercent)
        {
            StartPercent = startPercent;
            SpanPercent = spanPercent;
        }

        public double StartPercent { get; }

        public double SpanPercent { get; }
    }
}
